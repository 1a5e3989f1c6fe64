/*
 * Enum of feedback problem categories: bug, complaint, advise and other, valued 0 to 3.
 */
namespace Base
{
    public enum PROBLEM_TYPE
    {
        BUG,
        COMPLAINT,
        ADVISE,
        OTHER,
    }
}
