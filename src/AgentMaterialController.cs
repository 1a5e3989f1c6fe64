/*
 * Fades a character's renderers out on death and can later make them opaque again. Dead switches
 * every material to alpha blending through ChangeShader and starts a timer. Update then lowers
 * alpha each frame through SetAlpha. Once SetAlpha reaches roughly zero, it calls Restore and
 * deactivates the object. allRenders is shared by all of these: Awake fills it, and ChangeShader
 * refreshes it.
 */
using UnityEngine;
using UnityEngine.Rendering;
public class AgentMaterialController :MonoBehaviour
{
	public float time = 1f;
	/// <summary>
	/// Seconds elapsed in the current fade; Update maps it to alpha as 1 - flowTime/time.
	/// </summary>
	protected float flowTime = 0f;
    /// <summary>
    /// False only while a timed fade is running; Update does nothing while it is true.
    /// </summary>
    protected bool isFinish = true;
	
    protected Renderer[] allRenders;
    protected Color tmpColor;
	
    void Awake()
    {
        LoadRender();
    }
    
	void Start () {
	
	}
	
	[ContextMenu("TestDead")]
	public void TestDead()
	{
		Dead();
	}
	
	public void Dead()
	{
        Dead(false);
    }
    
   
    public void Dead(bool isRightNow)
	{
        // Blending must be switched before alpha changes, or the lowered alpha would not show on
        // opaque materials.
        ChangeShader(true);
		if(isRightNow)
		{
            // With isRightNow set, SetAlpha(0) below hides the object at once and resets its
            // materials through Restore, so no timed fade is left to run.
            isFinish = true;
			SetAlpha(0);
			flowTime = time+1;
		}
		else
		{
            isFinish = false;	
            SetAlpha(1);
			flowTime = 0;
		}		
	}
    
	public void Restore()
	{
		// Restore runs SetAlpha(1), which re-activates the object. When SetAlpha itself calls
		// Restore at zero alpha, it deactivates the object again straight afterwards.
		ChangeShader(false);
		SetAlpha(1);
        isFinish = true;
	}
	
	public void SetAlpha(float a)
	{
        // Clamping keeps Update's overshoot within range. For example, time 1 and flowTime 1.02
        // give -0.02, which clamps to 0.
        a = Mathf.Clamp01(a);
        foreach(Renderer renderer in allRenders)
        {
            if(renderer == null)
                continue;
            for (int i = 0; i < renderer.materials.Length; i++) {
                if(renderer.materials[i].HasProperty("_Color"))
                {
                    tmpColor = renderer.materials[i].color;
                    tmpColor.a = a;
                    renderer.materials[i].color = tmpColor;
                }
                if(renderer.materials[i].HasProperty("_TintColor"))
                {
                    tmpColor = renderer.materials[i].GetColor("_TintColor");
                    // Materials with a _TintColor get half the requested alpha, so an input of 1
                    // gives them 0.5.
                    tmpColor.a = a/2f;
                    renderer.materials[i].SetColor("_TintColor",tmpColor);
                }
            }
        }
        // A threshold is used instead of exact zero because the value can come from the frame-time
        // division in Update.
        if (a <= 0.001f) {
            Restore ();
            gameObject.SetActive(false);
        } else {
            gameObject.SetActive(true);
        }
	}
    
    public void SetColor(Color color)
    {
        foreach(Renderer renderer in allRenders)
        {
            if(renderer == null)
                continue;
            renderer.material.color = color;
        }
    }
    
    public void ChangeShader(bool isFade)
    {
        
        allRenders = gameObject.GetComponentsInChildren<Renderer>();
        // These are UnityEngine.Rendering.BlendMode values: 5 and 10 are SrcAlpha and
        // OneMinusSrcAlpha, the alpha-blended pair. 1 and 0 are One and Zero, the opaque pair.
        int src = isFade ? 5 : 1;
        int dst = isFade ? 10 : 0;
        foreach(Renderer renderer in allRenders)
        {
            if( renderer == null)
                continue;
            // renderer.materials returns per-renderer copies, so the blend changes do not alter the shared asset.
            Material[] materials = renderer.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                if(materials[i].HasProperty("_SrcBlend"))
                {
                    materials[i].SetFloat("_SrcBlend",src);
                    materials[i].SetFloat("_DstBlend",dst);
                    materials[i].renderQueue = (int)RenderQueue.Transparent;
                }
            }
        }
    }
    
    void LoadRender()
    {
       allRenders = gameObject.GetComponentsInChildren<Renderer>(); 
    }

    public void Update()
    {
        if(!isFinish)
        {
            if(flowTime> time)
            {
                isFinish = true;
                flowTime = 0;
                return;
            }
            flowTime += Time.deltaTime;
            // With time 1 and 0.25 s frames, alpha goes 0.75, 0.5, 0.25 and then 0, at which point
            // SetAlpha restores and hides the object.
            SetAlpha(1-flowTime/time);
        }
    }
}
