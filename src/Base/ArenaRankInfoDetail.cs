
/*
 * Fills a detail panel for one arena opponent: an icon, level, name and a grid of team entries.
 * Init creates the six ArenaEidolonItem rows from a template on its first call and reuses them
 * afterwards. It then binds each entry of the target team to the row at the same index. Init ends
 * by toggling the panel's visibility.
 */
namespace Base{
public class ArenaRankInfoDetail
{
    public ArenaRankInfoDetail(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        icon = mBehavior.GetSprite("arena_heroinfoIcon_sprite");
        level = mBehavior.GetLabel("arena_heroinfolevelvalue_label");
        heroName = mBehavior.GetLabel("arena_heroinfoname_label");
        grid = mBehavior.GetGrid("arena_defendembattle_grid");
        mPreEidolonItemObj = mBehavior.GetCtrl("arena_eidolonitem_go");
    }

    // Use this for initialization
    public void Start()
    {

    }

    public void Init(JsonValue json)
    {
        // Item objects are created on the first Init call and reused by later calls.
        if (arenaEidolonItem == null)
        {
            arenaEidolonItem = new ArenaEidolonItem[eidolonCount]; 
            for (int i = 0; i < eidolonCount; i++)
            {
                arenaEidolonItem[i] = ArenaEidolonItem.Create(mPreEidolonItemObj,grid.gameObject);
            }
        }
        grid.Reposition();

        var targetInfo = json.Get("targetInfo");
        icon.spriteName = targetInfo.Get("icon").ToString();
        level.text = targetInfo.Get("level").ToString();
        heroName.text = targetInfo.Get("name").ToString();

        JsonValue targetTeam = json.Get("targetTeam");
        if(!targetTeam.IsArray()){
			// targetTeam can arrive as a JSON array or as a string holding JSON; the string form
			// is parsed here before the loop.
			targetTeam = JsonUtility.ToObjectFromJS(targetTeam.GetString());
		}

        for (int i = 0; i < targetTeam.GetLength(); i++)
        {
            // Entry i of the team goes to row i, and each row also receives the whole enemyInfo
            // object.
            arenaEidolonItem[i].InitTarget(targetTeam.Get(i).GetInt(), json.Get("enemyInfo"));
        }

        // This toggles rather than shows: when Init runs on a panel that is already visible, the
        // panel ends up hidden.
        Toggle();
    }

    public void Toggle()
    {
        mBehavior.gameObject.SetActive(!mBehavior.gameObject.activeSelf);
    }

    private LSharpBehavior mBehavior;
    private UISprite icon;
    private UILabel level;
    private UILabel heroName;
    private UIGrid grid;


    private UnityEngine.GameObject mPreEidolonItemObj;

    private ArenaEidolonItem[] arenaEidolonItem;

    /// <summary>
    /// Sets the size of the row array, so the team is shown in at most 6 rows.
    /// </summary>
    readonly int eidolonCount = 6;
}
}
