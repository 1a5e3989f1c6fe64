/*
 * Lazily created singleton that holds language-text keys as read-only string fields. Callers pass
 * these keys to GuildCommonFunc to get display text or weak tips. Discard clears the static
 * instance, so the next GetInstance call builds a fresh one.
 */
using UnityEngine;

namespace Base
{
public class FakeMagicianLanguageString
{
    /// <summary>
    /// These values are lookup keys, not display text.
    /// </summary>
    public readonly string fakemagician_title_iwantcoin = "fakemagician_title_iwantcoin";
    public readonly string fakemagician_title_iwantdiamond = "fakemagician_title_iwantdiamond";
    public readonly string fakemagician_title_iwantsaveworld = "fakemagician_title_iwantsaveworld";
    public readonly string fakemagician_title_areyoufool = "fakemagician_title_areyoufool";
    public readonly string fakemagician_title_usemagiccrystal = "fakemaigcian_title_usemagiccrystal";

    public readonly string fakemagician_title_savingmagic = "fakemagician_title_savingmagic";
    public readonly string fakemagician_title_firedepartment = "fakemagician_title_firedepartment";
    public readonly string fakemagician_title_wooddepartment = "fakemagician_title_wooddepartment";
    public readonly string fakemagician_title_waterdepartment = "fakemagician_title_waterdepartment";
    public readonly string fakemagician_title_lightdepartment = "fakemagician_title_lightdepartment";
    public readonly string fakemagician_title_darkdepartment = "fakemagician_title_darkdepartment";
    public readonly string fakemagician_title_alldepartment = "fakemagician_title_alldepartment";

    /// <summary>
    /// Raising and lowering a property reuse the hero weak-tip keys for the title.
    /// </summary>
    public readonly string fakemagician_title_promote = "hero_weakTip_prop_add";
    public readonly string fakemagician_title_reduce = "hero_weakTip_prop_minus";

    public readonly string fakemagician_tip_get_info_fail = "fakemagician_tip_get_info_fail";
    public readonly string fakemagician_tip_use_magiccrystal_fail = "fakemagician_tip_use_magiccrystal_fail";
    public readonly string fakemagician_tip_make_wish_fail = "fakemagician_tip_make_wish_fail";
    public readonly string fakemagician_tip_magicmp_not_enough = "fakemagician_tip_magicmp_not_enough";
    public readonly string fakemagician_tip_magicmp_max = "fakemagician_tip_magicmp_max";

    /// <summary>
    /// fakemagician_tip_talk is a prefix: the welcome talk appends a number from 1 to 6 to it. The
    /// numbered keys from talk7 up are picked by the wish results in FakeMagicianMainController.
    /// </summary>
    public readonly string fakemagician_tip_talk = "fakemagician_tip_talk";
    public readonly string fakemagician_tip_talk1 = "fakemagician_tip_talk1";
    public readonly string fakemagician_tip_talk2 = "fakemagician_tip_talk2";
    public readonly string fakemagician_tip_talk3 = "fakemagician_tip_talk3";
    public readonly string fakemagician_tip_talk4 = "fakemagician_tip_talk4";
    public readonly string fakemagician_tip_talk5 = "fakemagician_tip_talk5";
    public readonly string fakemagician_tip_talk6 = "fakemagician_tip_talk6";
    public readonly string fakemagician_tip_talk7 = "fakemagician_tip_talk7";
    public readonly string fakemagician_tip_talk8 = "fakemagician_tip_talk8";
    public readonly string fakemagician_tip_talk9 = "fakemagician_tip_talk9";
    public readonly string fakemagician_tip_talk10 = "fakemagician_tip_talk10";
    public readonly string fakemagician_tip_talk11 = "fakemagician_tip_talk11";
    public readonly string fakemagician_tip_talk12 = "fakemagician_tip_talk12";
    public readonly string fakemagician_tip_talk13 = "fakemagician_tip_talk13";
    public readonly string fakemagician_tip_talk14 = "fakemagician_tip_talk14";

    /// <summary>
    /// The private constructor means the instance can only come from GetInstance.
    /// </summary>
    private FakeMagicianLanguageString()
    {
    }

    /// <summary>
    /// The instance is created on the first call and shared until Discard is called.
    /// </summary>
    public static FakeMagicianLanguageString GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new FakeMagicianLanguageString();
        }
        return instance_;
    }

    /// <summary>
    /// FakeMagicianMainController calls this when its panel closes.
    /// </summary>
    public void Discard()
    {
        instance_ = null;
    }

    static private FakeMagicianLanguageString instance_ = null;
}
}
