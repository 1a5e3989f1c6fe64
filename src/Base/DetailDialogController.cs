/*
 * Declares an empty detail dialog controller class in the Base namespace.
 */
namespace Base
{
    public class DetailDialogController
    {
    }
}
