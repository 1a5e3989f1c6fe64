/*
 * Declares an empty guild stand item kind display class.
 */
namespace Base {
    public class GuildStandItemKindShowController {
    }
}
