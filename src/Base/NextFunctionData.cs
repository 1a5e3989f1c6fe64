/*
 * Plain data holder: id, icon, level and a name key as public fields.
 */
namespace Base
{
    public class NextFunctionData
    {
        public int id_;
        public int icon_;
        public int level_;
        public string nameKey_;
    }
}
