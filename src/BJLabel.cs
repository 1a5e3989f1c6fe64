/*
 * Builds a multi-line label from text that can contain face tokens, which are matched by a pattern
 * and shown with their own template label. ParseSymbol splits the string into text runs and face
 * runs, and Add wraps them into lines. Add uses two helper labels: TEMP_LB measures text width,
 * and CLAMP_LB cuts text at the space left on the line. ShowSymbol then clones the preLb or preFc
 * template for each run under mountObj and centers mountObj. The helpers are static, so whichever
 * BJLabel last called Init or set text owns them. Init must therefore run before any text is
 * parsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// 带图片和动画的文字
/// </summary>
[ExecuteInEditMode]
public class BJLabel : MonoBehaviour
{
    private enum InfoType : int
    {
        Text = 0,
        Face
    }

    /// <summary>
    /// One laid-out run: its text or face token, its width in pixels (length) and the line it sits
    /// on (lineCount).
    /// </summary>
    private class LabelType
    {
        internal int cellLength;
        internal InfoType type;
        internal int length;
        internal int lineCount;
        string info_;

        /// <summary>
        /// info is assigned while type still holds its default Text, so the width the setter
        /// computes is replaced by the branch below. Text is measured as the width TEMP_LB reports
        /// for it, and a face takes cellLength. Requires TEMP_LB to have been set by Init.
        /// </summary>
        public LabelType(string text, InfoType tp, int celllg)
        {
            info = text;
            type = tp;
            cellLength = celllg;

            if (tp == InfoType.Text) {
                // Outside play mode the helper, which the end of ShowSymbol switches off, is
                // switched back on before measuring.
                if(!Application.isPlaying)
                    TEMP_LB.gameObject.gameObject.SetActive(true);
                TEMP_LB.text = text;
                length = TEMP_LB.width;
            }
            else {
                length = cellLength;
            }
        }

        /// <summary>
        /// Used by Add after clamping: a text run's width becomes its character count times
        /// cellLength (5 characters at 24 give 120), and a face keeps cellLength.
        /// </summary>
        public string info
        {
            get {
                return info_;
            }
            set {
                info_ = value;
                if (type == InfoType.Text) {
                    length = info_.Length * cellLength;
                }
                else {
                    length = cellLength;
                }
            }
        }
    }

    /// <summary>
    /// Both helpers are static; each BJLabel puts its own in them before it parses its text.
    /// </summary>
    public static UILabel TEMP_LB;
    public static UILabel CLAMP_LB;
    public string content;                              //文字内容，可以为空
    public int depth;                                   //深度
    public Color frontColor = Color.white;              //文字的颜色
    public int lbSize = 24;                             //文字的大小
    public int faceSize = 24;                           //表情的大小
    public int MaxLineLength = 50;                      //单行最大长度
    public bool IsCenter = true;                        //自动调整到中间
    public bool IsOutline;                              //描边
    public Vector2 outlineDis;								 //描边距离
    public Color outlineColor;							 //描边颜色
    private string text_ = string.Empty;                //实际文字
    private Color color_ = Color.white;                 //实际颜色
    private float alpha_ = 0f;                          //实际透明度
    /// <summary>
    /// Runs in layout order; Add fills it, ShowSymbol reads it and Reset clears it.
    /// </summary>
    List<LabelType> list_ = new List<LabelType>();
    private UILabel tempLb_;                            //本控件的测量文字
    private UILabel clampLb_;                           //本控件的截断文字

    private int curLineLength_ = 0;						//当前行总文字宽度
    private int curUsedLineLength_ = 0;					//当前行已用文字宽度
    private int curLineCount_ = 0;						//当前行数
    /// <summary>
    /// Set to the larger of lbSize and faceSize while laying out, then to lbSize if no face was
    /// shown; the centering math uses it too.
    /// </summary>
    private int lineSize_ = 0;							//行间距
    /// <summary>
    /// When true, the next Update recenters mountObj and clears the flag; Refresh sets it.
    /// </summary>
    public bool bReset = false;

    /// <summary>
    /// 子节点文字:UILabel
    /// 表情
    /// </summary>
    public GameObject mountObj;
    /// <summary>
    /// Parent of the two helper labels, kept apart from mountObj so that Reset and the recolouring
    /// leave them alone.
    /// </summary>
    public GameObject staticObj;
    /// <summary>
    /// Templates cloned for text runs (preLb) and faces (preFc).
    /// </summary>
    public GameObject preLb;
    public GameObject preFc;

    //编辑器刷新操作
    [ContextMenu("Refresh")]
    public void Refresh()
    {
        // Clears both containers and rebuilds everything from content, then leaves recentering to
        // the next Update.
        BJUtility.PurgeChildren(mountObj, true, true);
        BJUtility.PurgeChildren(staticObj, true, true);
        Init();
        bReset = true;
    }

    void Awake()
    {
        // Leftovers are purged before Init adds fresh helpers under staticObj; the first flag is
        // true only outside play mode.
        if (!Application.isPlaying) {
            BJUtility.PurgeChildren(mountObj, true, true);
            BJUtility.PurgeChildren(staticObj, true, true);
        }
        else {
            BJUtility.PurgeChildren(mountObj, false, true);
            BJUtility.PurgeChildren(staticObj, false, true);
        }

        Init();
    }

    /// <summary>
    /// 控件初始化
    /// </summary>
    void Init()
    {
        // Templates stay hidden except while ShowSymbol clones them.
        preLb.gameObject.SetActive(false);
        preFc.active = false;

        UILabel preLbLabel = preLb.GetComponent<UILabel>();
        UILabel preFcLabel = preFc.GetComponent<UILabel>();

        // Styling is set on the templates, so every clone and both helpers share the font size,
        // colour, outline and depth.
        preLbLabel.fontSize = lbSize;
        preLbLabel.height = lbSize;
        preLbLabel.color = frontColor;
        preLbLabel.effectStyle = IsOutline ? UILabel.Effect.Outline : UILabel.Effect.None;
        preLbLabel.effectColor = outlineColor;
        preLbLabel.effectDistance = outlineDis;
        preLbLabel.depth = depth;
        preFcLabel.fontSize = faceSize;
        preFcLabel.height = faceSize;
        preFcLabel.depth = depth;

        // The helpers must exist before text is set, since LabelType and Add read TEMP_LB and
        // CLAMP_LB.
        AddTempLb();
        AddClampLb();
        if (!string.IsNullOrEmpty(content)) {
            text = content;
        }
        // Set after the text, because the Reset inside the text setter puts color_ to white and
        // alpha_ to 0.
        color_ = frontColor;
        alpha_ = frontColor.a;
    }

    void AddTempLb()
    {
        // A clone of the text template, so measuring uses the same font settings as the displayed
        // runs.
        GameObject go = NGUITools.AddChild(staticObj, preLb);
        TEMP_LB = go.GetComponent<UILabel>();
        tempLb_ = TEMP_LB;
        TEMP_LB.gameObject.gameObject.SetActive(true);
    }

    void AddClampLb()
    {
        GameObject go = NGUITools.AddChild(staticObj, preLb);
        CLAMP_LB = go.GetComponent<UILabel>();
        clampLb_ = CLAMP_LB;
        CLAMP_LB.gameObject.gameObject.SetActive(true);
        CLAMP_LB.name = "clampLB";
        // Cuts text to the given width; Add narrows the width to the space left on the line before
        // each use.
        CLAMP_LB.overflowMethod = UILabel.Overflow.ClampContent;
        CLAMP_LB.width = MaxLineLength;
    }

    /// <summary>
    /// 设置字符串 -- 默认全部初始化
    /// </summary>
    public string text
    {
        get {
            return text_;
        }
        set {
            // Order matters: clear old runs, point the statics at this label's helpers, split the
            // string, then lay it out. An empty or null value shows nothing.
            Reset();
            content = value;
            text_ = value;
            // Needed because Init on another BJLabel points the statics at that label's helpers.
            if (tempLb_ != null && clampLb_ != null) {
                TEMP_LB = tempLb_;
                CLAMP_LB = clampLb_;
            }
            ParseSymbol(value);
            ShowSymbol(list_);
        }
    }

    /// <summary>
    /// 设置字体颜色 -- 子体
    /// </summary>
    public Color color
    {
        get {
            return color_;
        }
        set {
            color_ = value;
            // frontColor is updated too, so a later Init styles new clones the same way.
            frontColor = color_;
            foreach (UILabel label in mountObj.GetComponentsInChildren<UILabel>()) {
                label.color = color_;
            }
        }
    }

    /// <summary>
    /// 设置透明 -- 子体
    /// </summary>
    public float alpha
    {
        get {
            return alpha_;
        }
        set {
            alpha_ = value;
            frontColor.a = alpha_;
            foreach (UILabel label in mountObj.GetComponentsInChildren<UILabel>()) {
                label.alpha = alpha_;
            }
        }
    }

    /// <summary>
    /// 清空文字
    /// </summary>
    void Reset()
    {
        curLineLength_ = 0;
        curUsedLineLength_ = 0;
        curLineCount_ = 0;

        // Init restores color_ and alpha_ from frontColor after the text is set.
        content = string.Empty;
        text_ = string.Empty;
        color_ = Color.white;
        alpha_ = 0f;

        // Only runs under mountObj are removed; the helpers under staticObj stay.
        foreach (UILabel lb in mountObj.GetComponentsInChildren<UILabel>()) {
            if (!Application.isPlaying) {
                // Edit mode uses DestroyImmediate, since Destroy is not allowed outside play mode.
                GameObject.DestroyImmediate(lb.gameObject);
            }
            else {
                // Detaching takes the run out of mountObj at once, because Destroy only takes
                // effect at frame end; otherwise the bounds computed in ShowSymbol would still
                // include old runs.
                lb.transform.parent = null;
                GameObject.Destroy(lb.gameObject);
            }
        }

        list_.Clear();
    }

    /// <summary>
    /// 处理表情符号
    /// </summary>
    void ParseSymbol(string value)
    {
        if (string.IsNullOrEmpty(value)) {
            return;
        }

        int index = 0;
        int rightIndex = 0;
        string lsStr = string.Empty;
        string rsStr = value;
        // A slash, one or more digits and a vertical bar, for example "/12|".
        string pattern = @"\/\d\d*\|";      //含有表情符号
        MatchCollection matches = Regex.Matches(value, pattern);

        if (matches.Count > 0) {
            string face = string.Empty;
            // "hi/3|yo" yields text "hi", face "/3|" and then the remainder "yo".
            foreach (Match match in matches) {
                face = match.Value;
                // Searches the remaining string, which is cut after each face, so a repeated token
                // finds its next occurrence.
                index = rsStr.IndexOf(face);                  //获取了表情符号开始的位置
                rightIndex = index + face.Length;    //获取了表情符号结束的位置

                if (index > -1) {
                    lsStr = rsStr.Substring(0, index);
                    if (!string.IsNullOrEmpty(lsStr)) {
                        Add(new LabelType(lsStr, InfoType.Text, lbSize));
                    }
                    if (!string.IsNullOrEmpty(face)) {
                        Add(new LabelType(face, InfoType.Face, faceSize));
                    }
                    rsStr = rsStr.Substring(rightIndex);
                }
            }

            //剩余的部分填充
            if (!string.IsNullOrEmpty(rsStr)) {
                Add(new LabelType(rsStr, InfoType.Text, lbSize));
            }
        }
        else {
            // With no face, the whole string is one text run, still wrapped by Add.
            Add(new LabelType(rsStr, InfoType.Text, lbSize));
        }
    }

    void ShowSymbol(List<LabelType> list)
    {
        lineSize_ = Mathf.Max(lbSize, faceSize);
        // Clones copy the template's active state, so the templates are on while cloning and
        // switched off afterwards.
        preLb.gameObject.SetActive(true);
        preFc.active = true;

        int width = 0;
        int lineCount = 0;
        bool isHaveFace = false;                    //是否有表情
        foreach (LabelType type in list) {
            // A new line restarts the x offset at 0.
            if (type.lineCount != lineCount) {
                width = 0;
                lineCount = type.lineCount;
            }

            switch (type.type) {
                case InfoType.Text:
                    GameObject txtLb = NGUITools.AddChild(mountObj, preLb);
                    txtLb.GetComponent<UILabel>().text = type.info;
                    txtLb.GetComponent<UILabel>().width = type.length;
                    txtLb.transform.localPosition = new Vector3(width, -type.lineCount * lineSize_);
                    break;
                case InfoType.Face:
                    isHaveFace = true;
                    GameObject faceLb = NGUITools.AddChild(mountObj, preFc);
                    faceLb.GetComponent<UILabel>().text = type.info;
                    faceLb.GetComponent<UILabel>().width = type.length;
                    faceLb.transform.localPosition = new Vector3(width, -type.lineCount * lineSize_);
                    break;
            }
            //offset
            width += type.length;
        }

        preLb.gameObject.SetActive(false);
        preFc.active = false;
        lineSize_ = isHaveFace ? lineSize_ : lbSize;

        // Helpers are hidden once layout no longer needs them.
        if (TEMP_LB != null) {
            TEMP_LB.gameObject.SetActive(false);
        }

        if (CLAMP_LB != null) {
            CLAMP_LB.gameObject.SetActive(false);
        }

        if (IsCenter) {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
            // For bounds of 200 by 48 and lineSize_ 24 the position is (-100, 12); lineSize_ / 2
            // is integer division.
            mountObj.transform.localPosition = new Vector3(-bounds.size.x / 2f, bounds.size.y / 2f - lineSize_ / 2);
        }
        //第一次时 可能会得到不正确的位置
        StartCoroutine(DelayCenterAgain());
    }
    /// <summary>
    /// Waits one frame per step while mountObj's x is still 0 and text is non-empty, recentering if
    /// IsCenter; stops once x moves.
    /// </summary>
    IEnumerator DelayCenterAgain()
    {
        while (mountObj.transform.localPosition.x == 0f && !string.IsNullOrEmpty(text)) {
            yield return 5;
            if (IsCenter) {
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
                mountObj.transform.localPosition = new Vector3(-bounds.size.x / 2f, bounds.size.y / 2f - lineSize_ / 2);
            }
        }
    }

    void Update()
    {
        // Recenters whether or not IsCenter is set.
        if (bReset) {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, mountObj.transform, true, true);
            mountObj.transform.localPosition = new Vector3(-bounds.size.x / 2f, bounds.size.y / 2f - lineSize_ / 2);
            bReset = false;
        }
    }

    /// <summary>
    /// Wraps runs into lines. With MaxLineLength 50 and 40 already used, a 24-wide face gives 64,
    /// exceeding the limit by 14, so it moves to the next line. A text run that overflows is cut at
    /// the space left, and the remainder is added again on a new line, possibly repeatedly.
    /// </summary>
    void Add(LabelType lb)
    {
        curLineLength_ += lb.length;
        string text = lb.info;
        // 是否需要换行
        int offset = curLineLength_ - MaxLineLength;
        if (offset > 0) {
            // 开启新的一行
            curLineLength_ = 0;
            if(lb.type == InfoType.Text) {
                // processedText is the part CLAMP_LB keeps within the space left on this line.
                CLAMP_LB.width = MaxLineLength - curUsedLineLength_;
                CLAMP_LB.text = text;
                string node = CLAMP_LB.processedText;
                // The setter recomputes the width as characters times lbSize.
                lb.info = node;
                lb.lineCount = curLineCount_;
                list_.Add(lb);

                // 新的一行
                curLineCount_++;
                curUsedLineLength_ = 0;

                // The text after the kept part becomes a new run on the next line.
                string nextText =  text.Substring(node.Length, text.Length - node.Length);
                LabelType nextLb = new LabelType(nextText, InfoType.Text, lbSize);
                nextLb.lineCount = curLineCount_;
                Add(nextLb);
            }
            else {
                // 把表情换到下一行
                curLineCount_++;
                lb.lineCount = curLineCount_;
                curLineLength_ += lb.length;
                curUsedLineLength_ = lb.length;
                list_.Add(lb);
            }
        }
        else {
            // The run fits, so it adds to the used width of the current line.
            curUsedLineLength_ += lb.length;
            lb.lineCount = curLineCount_;
            list_.Add(lb);
        }
    }
}
