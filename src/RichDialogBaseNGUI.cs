/// <summary>
/// 富文本框组件，只支持图集中已有图片，仅处理字体样式，可以通过脚本指定
/// $为BBCode符号，打印或读写时确保存在BBCode有效情况下使用
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Lays out text and inline atlas images as pooled NGUI labels and sprites, wrapping at maxWidth
/// and tracking the width and height that result. Text between two '#' names a sprite; for example,
/// "Hi#coin#ok" gives label "Hi", sprite "coin" and label "ok". Color codes are split out before
/// layout and inserted again for each label.
/// </summary>
public class RichDialogBaseNGUI : MonoBehaviour
{
	#region 常量

	public const char ESCAPE_CHARACTER = '#';//转义的标识符号
	private const char BBCODE_SIGN = '$';
	public const int MIN_LINE = 100;//最低行数

	#endregion

	/// <summary>
	/// The values act as the x direction sign when the input position advances. TopRight grows the
	/// first line leftward from x = 0, and wrapping switches the whole text to a left-aligned pass.
	/// </summary>
	public enum ModelType
	{
		TopLeft = 1,
		TopRight = -1,
	}

	#region 私有变量
	/// <summary>
	/// When nonzero, InitProp uses this as the line height for a pass instead of the measured label
	/// height.
	/// </summary>
	private int offsetHeight;//高度偏移值 用于适配不同图集

	/// <summary>
	/// Width is the widest line, clamped to maxWidth; height is the lowest widget bottom below the
	/// origin. Both restart at 0 on each pass.
	/// </summary>
	private int _width;//本文框宽高setter限制
	private int _height;
	//显示内容
	private string buffStr = string.Empty;//缓存的图片名或文本内容
	/// <summary>
	/// Counts of pooled labels and sprites handed out in the current pass; entries from these
	/// indices on are disabled after layout.
	/// </summary>
	private int labelI;
	private int spriteI;
	#endregion


	[SerializeField]
	private string _realStr = string.Empty;
	[SerializeField]
	private ModelType _modelType = ModelType.TopLeft;
	[SerializeField]
	private int _maxWidth = 200;
	[SerializeField]
	private int _fontSize = 25;
	[SerializeField]
	private UIFont _nguiFont;
	[SerializeField]
	private UIAtlas _nguiAtlas;
	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private int _depth;
	[SerializeField]
	private bool _useOutLine;
	[SerializeField]
	private int distanceX = 1;
	[SerializeField]
	private Color _outlineColor = Color.black;

	[HideInInspector]
	[SerializeField]
	private List<UILabel> labelList = new List<UILabel>();
	[HideInInspector]
	[SerializeField]
	private List<UISprite> spriteList = new List<UISprite>();

	public bool canEditor;
	private bool isEnable;//忘记是哪次修了半天,本对象未激活时不支持setter赋值,修改取消限制需测试所有调用此类的脚本

	#region 属性
	public string realStr
	{
		get
		{
			return _realStr;
		}
		set
		{
			// Null and unchanged text are ignored. While the object is inactive and canEditor is
			// off, the text is only stored, and OnEnable lays it out.
			if (value == null)
				return;
			if (value == realStr)
				return;
			_realStr = value;//注意区分对象池赋值和刷新文本，赋值后方能刷新(此方法不能在外部调用)
			if (isEnable || canEditor)
				RefreshText();
		}
	}

	public int width
	{
		get { return _width; }
		private set
		{
			if (value == _width)
				return;
			_width = value;
		}
	}

	public int height
	{
		get { return _height; }
		private set
		{
			if (value == _height)
				return;
			_height = value;
		}
	}

	//左上为坐标原点还是右上为坐标原点
	public ModelType modelType
	{
		get
		{
			return _modelType;
		}
		set
		{
			if (value == _modelType)
				return;
			_modelType = value;
			if (isEnable || canEditor)
			{
				foreach (var label in labelList)
				{
					if (modelType == ModelType.TopLeft)
						label.pivot = UIWidget.Pivot.TopLeft;
					else
						label.pivot = UIWidget.Pivot.TopRight;
				}
				foreach (var sprite in spriteList)
				{
					if (modelType == ModelType.TopLeft)
						sprite.pivot = UIWidget.Pivot.TopLeft;
					else
						sprite.pivot = UIWidget.Pivot.TopRight;
				}
				RefreshText();
			}
		}
	}

	public int maxWidth
	{
		get { return _maxWidth; } 
		set
		{
			// Widths below MIN_LINE (100) are ignored; for example, setting 80 keeps the previous
			// width.
			if (value < MIN_LINE)
				return;
			if (value == _maxWidth)
				return;
			_maxWidth = value;
			if (isEnable || canEditor)
				RefreshText();
		}
	}

	public int fontSize
	{
		get
		{
			return _fontSize;
		}
		set
		{
			if (value < 1)
				return;
			if (value == _fontSize)
				return;
			_fontSize = value;
			if (isEnable || canEditor)
			{
				_labelHeight = 0;//所有Label高度刷新
				foreach (var label in labelList)
				{
					label.fontSize = _fontSize;
					_labelHeight = label.height;
				}
				RefreshText();
			}
		}
	}

	public UIFont nguiFont
	{
		get { return _nguiFont; }
		set
		{
			if (value == _nguiFont)
				return;
			_nguiFont = value;
			if (isEnable || canEditor)
			{			
				// Only existing labels change; no relayout runs, so width and height keep the
				// values measured with the old font.
				foreach (var label in labelList)
					label.bitmapFont = _nguiFont;
			}
		}
	}
	public UIAtlas nguiAtlas
	{
		get { return _nguiAtlas; }
		set
		{
			if (value == _nguiAtlas)
				return;
			_nguiAtlas = value;
			if (isEnable || canEditor)
			{
				foreach (var sprite in spriteList)
					sprite.atlas = _nguiAtlas;
			}
		}
	}
	
	public Color color
	{
		get { return _color; }  //参数适应图集颜色
		set
		{
			if (value == _color)
				return;
			_color = value;
			if (isEnable || canEditor)
			{
				foreach (var label in labelList)
					label.color = _color;
			}
		}
	}

	public int depth
	{
		get
		{
			return _depth;
		}
		set
		{
			if (value == _depth)
				return;
			_depth = value;
			if (isEnable || canEditor)
			{
				foreach (var label in labelList)
					label.depth = _depth;
				foreach (var sprite in spriteList)
					sprite.depth = _depth;
			}
		}
	}

	public bool useOutLine
	{
		get
		{
			return _useOutLine;
		}
		set
		{
			if (value == _useOutLine)
				return;
			_useOutLine = value;
			if (isEnable || canEditor)
			{
				foreach (var label in labelList)
					label.effectStyle = _useOutLine
						? UILabel.Effect.Outline
							: UILabel.Effect.None;
			}
		}
	}

	public int effectDistance_
	{
		get
		{
			return distanceX;
		}
		set
		{
			if (value < 1)
				return;
			if (value == distanceX)
				return;
			distanceX = value;
			if (isEnable || canEditor)
			{
				_labelHeight = 0;//所有Label高度刷新
				foreach (var label in labelList)
				{
					label.effectDistance = new Vector2(distanceX, distanceX);
					_labelHeight = label.height;
				}
				RefreshText();
			}
		}
	}

	public Color outlineColor
	{
		get
		{
			return _outlineColor;
		}
		set
		{
			if(value == _outlineColor)
				return;
			_outlineColor = value;
			if (isEnable || canEditor)
			{
				foreach (var label in labelList)
					label.effectColor = _outlineColor;
			}
		}
	}
	#endregion

	/// <summary>
	/// Each enable empties the widget pools through ClearList and rebuilds the layout. isEnable is
	/// set afterwards, so setters relayout immediately from then on.
	/// </summary>
	private void OnEnable()
	{
		ClearList();
		RefreshText();
		isEnable = true;
	}

	//刷新文字
	private void RefreshText(bool isVirtual = false)
	{
		if (nguiFont == null)
			return;
		InitProp();//refreshText刷新的样式属性，初始化用的

		// isVirtual is true only for the left-aligned relayout that ChangeLine starts when
		// TopRight text needs a second line.
		isVirtualLeft = isVirtual;
		if (!isVirtualLeft && modelType == ModelType.TopRight)
		{
			foreach (var label in labelList)
				label.pivot = UIWidget.Pivot.TopRight;
			foreach (var sprite in spriteList)
				sprite.pivot = UIWidget.Pivot.TopRight;
		}
		// Every '$' is stripped first, so '$' can mark extracted color codes. For example,
		// "$[ff0000]red[-]$" becomes "$red$", with "[ff0000]" and "[-]" stored in order.
		string haveReplaceStr = realStr.Replace(BBCODE_SIGN + "", string.Empty);
		string inputStr = realStr.Replace(BBCODE_SIGN + "", string.Empty);
		var regex = new Regex(@"(\[[0-9a-fA-F]{8}\])|(\[[0-9a-fA-F]{6}\])|(\[\-\])");//$[11ffdd]ddd[-]$
		bbCodeIndex = 0;
		isNeedAddBbCode = false;
		isAddComplete = true;
		bbCodeStrings = new List<string>();
		foreach (Match match in regex.Matches(haveReplaceStr))//匹配bbCode正则
		{
			isNeedAddBbCode = true;
			// Each match replaces only the first remaining code, so markers and stored codes stay
			// in the same order.
			inputStr = regex.Replace(inputStr, BBCODE_SIGN + "", 1);//替换bbCode
			bbCodeStrings.Add(match.Value);//去掉$的bbCode文本
		}

		char[] chars = inputStr.ToCharArray();
		foreach (char c in chars)
		{
			// A false result means a nested RefreshText has already redone the whole layout, so
			// this pass stops.
			if (!AddNewChar(c))
				return;
		}

		DisableUselessObj();

		// The last line never goes through ChangeLine, so its image overhang is applied to its
		// labels here.
		foreach (Transform child in currentLineLabelList)
			child.localPosition -= new Vector3(0f, currentLineLabelYOffset, 0f);
	}

	//刷新文字时调用
	void InitProp()
	{
		labelI = 0;
		spriteI = 0;
		width = 0;
		height = 0;
		currentLineWidth = 0;
		currentLabel = null;
		currentInputPos = Vector2.zero;

		currentLineLabelYOffset = 0;
		lastWidth = 0;

		isEscape = false;
		buffStr = string.Empty;

		_labelHeight = offsetHeight;

		currentLineLabelList.Clear();
		rightTypeFirstLineList.Clear();
	}


	public void SetOffsetHeight(int val)
	{
		offsetHeight = val;
	}

	#region 文字处理区域

	/// <summary>
	/// 添加新字符到本组件
	/// </summary>
	private bool AddNewChar(char c)
	{
		// A '#' either opens an image name, ending the current label so the image starts after it,
		// or closes the name and inserts the image. An unclosed '#' leaves the buffered name
		// unused when the text ends.
		if (c == ESCAPE_CHARACTER)//添加转义字符
		{
			if (isEscape)//本字符转义终止
			{
				// False means the layout was redone with a wider maxWidth, so this pass must stop.
				if (!InsertImage(buffStr))//尝试添加缓存
					return false;
				buffStr = string.Empty;
				isEscape = false;
			}
			else//本字符转义开始
			{
				CutLabel(); //首先断开之前的字符 形成隔断	
				isEscape = true;
			}
			return true;//有返回值
		}
		if (isEscape)//本次在判断文字是否转义
		{
			buffStr += c;
		}
		else//接受非转义文字
		{
			if (currentLabel == null)//新Label产生
			{
				currentLabel = GetOrCreateNewUILabel();
				currentLabel.text = string.Empty;
				//修复bbCode包括符号被截断问题
				if (c != BBCODE_SIGN && isNeedAddBbCode && !isAddComplete && bbCodeStrings.Count > bbCodeIndex - 1)
				{
					// A new label begins with the last opened color code while that code is
					// unclosed, so the color continues past a wrap or an image.
					currentLabel.text += bbCodeStrings[bbCodeIndex - 1];
				}
				currentLabel.transform.localPosition = currentInputPos;
				// In the left-aligned relayout, every position is shifted maxWidth to the left, so
				// the block spans from -maxWidth toward the origin.
				if (isVirtualLeft)
					currentLabel.transform.localPosition -= new Vector3(maxWidth, 0, 0);
				currentLineLabelList.Add(currentLabel.transform);
				if (!isVirtualLeft && modelType == ModelType.TopRight)
					rightTypeFirstLineList.Add(currentLabel.transform);
				//刷新该组件高度
				var calHeight = (int)currentInputPos.y * -1 + currentLabel.height;//只有在新增时计算高度，增量填入文本可以避免每次刷新Label都计算高度
				if (calHeight > height)
				{
					height = calHeight;
					if (bg_ != null)//2014.9.23 超长bug补丁
					{
						bg_.height = height + addBgHight;
					}
				}
			}
			// A '$' marker appends the next stored code instead of a character. Any code other
			// than "[-]" marks a color as open.
			if (c == BBCODE_SIGN && isNeedAddBbCode)//添加bbCode
			{
				if (bbCodeStrings.Count > bbCodeIndex)
				{
					currentLabel.text += bbCodeStrings[bbCodeIndex];
					bbCodeIndex++;
				}
				if (bbCodeStrings[bbCodeIndex - 1] != "[-]")//如果有颜色设置、闭合，添加完成
				{
					isAddComplete = false;
				}
				else
				{
					isAddComplete = true;
				}
			}
			else
			{
				currentLabel.text += c;
			}

			int addWidth = currentLabel.width - lastWidth;//当前标签增量宽度
			currentLineWidth += addWidth;

			//处理右上原点偏移
			if (!isVirtualLeft && modelType == ModelType.TopRight)
			{
				for (int i = 0; i < rightTypeFirstLineList.Count - 1; i++)//出去刚添加的最后一个
					rightTypeFirstLineList[i].localPosition -= new Vector3(addWidth, 0, 0);
			}

			//宽度刷新
			if (currentLineWidth > width)
			{
				if (currentLineWidth > maxWidth)
					width = maxWidth;
				else
					width = currentLineWidth;
			}
			lastWidth = currentLabel.width;//刷新

			//切换行，后续尝试补丁2014.9.25
			if (currentLineWidth > maxWidth)
			{
				// On overflow, the character is taken back off this label, the line is closed, and
				// the same character is added again as the first one of the next line. For
				// example, with maxWidth 200, a line at 195 and a 10-wide character gives 205, so
				// the character moves down.
				currentLabel.text = currentLabel.text.Substring(0, currentLabel.text.Length - 1); //本行去掉字符串尾巴
				CutLabel();
				if (!ChangeLine())
					return false;
				AddNewChar(c);//添加下一行首位字符
			}
		}
		return true;
	}

	/// <summary>
	/// 添加转义图片
	/// </summary>
	/// <returns>不成功返回false</returns>
	private bool InsertImage(string imageName)
	{
		// A missing atlas or an unknown sprite name is skipped, and layout continues with the next
		// character.
		if (nguiAtlas == null || nguiAtlas.GetSprite(imageName) == null)
			return true;

		UISprite sprite = GetOrCreateNewUISprite();
		sprite.spriteName = imageName;
		sprite.MakePixelPerfect();
		if (!isVirtualLeft && modelType == ModelType.TopRight)
		{
			rightTypeFirstLineList.Add(sprite.transform);
		}

		if (sprite.width > maxWidth)//传入图片比最大宽度还要大，图片最大宽度改为传入图片宽度
		{
			// An image wider than maxWidth raises maxWidth to the image width and relays out the
			// whole text; returning false stops the current pass.
			maxWidth = sprite.width;
			RefreshText();
			return false;
		}
		currentLineWidth += sprite.width;
		if (!isVirtualLeft && modelType == ModelType.TopRight)
		{
			for (int i = 0; i < rightTypeFirstLineList.Count - 1; i++)//出去刚添加的最后一个
				rightTypeFirstLineList[i].localPosition -= new Vector3(sprite.width, 0, 0);
		}
		if (currentLineWidth > maxWidth)//先添再检查切换行
		{
			// An image that overflows moves to the next line. ChangeLine resets the line width, so
			// the image is then counted as that line's first item.
			if (!ChangeLine())//换行后自动调下一行原点
				return false;
			else
				currentLineWidth += sprite.width;//新行宽度重算
		}
		if (currentLineWidth > width)
			width = currentLineWidth;
		sprite.transform.localPosition = currentInputPos;
		if (isVirtualLeft)
			sprite.transform.localPosition -= new Vector3(maxWidth, 0, 0);
		//没有文字，单纯图片铺满行的情况下，用上一行的labelHeight
		int offset = sprite.height - labelHeight;
		// An image taller than the line records the overhang, which later pushes the line's labels
		// and the next line down; a shorter image is lowered by the difference. For example, with
		// line height 25, a 40-high image gives overhang 15, and a 20-high image is lowered 5.
		if (offset >= 0)
			currentLineLabelYOffset = offset;
		else //图片高度比字体小的情况做一次平衡
			sprite.transform.localPosition += new Vector3(0, offset, 0);

		//刷新该组件高度
		var calHeight = (int)sprite.transform.localPosition.y * -1 + sprite.height;//只有在新增时计算高度，增量填入文本可以避免每次刷新Label都计算高度
		if (calHeight > height)
		{
			height = calHeight;
			if (bg_ != null)//2014.9.23 超长bug补丁
			{
				bg_.height = height + addBgHight;
			}
		}

		//刷新新行位置
		if (isVirtualLeft)
			currentInputPos.x += sprite.width;
		else if (!isVirtualLeft && modelType == ModelType.TopRight)
			currentInputPos.x = 0;
		else
			currentInputPos.x += (int)modelType * sprite.width;
		return true;
	}

	private int _labelHeight;//标签的高度

	private int labelHeight
	{
		get
		{
			// Zero means unknown: the height is measured from the first pooled label, or falls
			// back to fontSize when no label exists yet.
			if (_labelHeight == 0)
			{
				if (labelList.Count == 0)
					return fontSize;
				_labelHeight = labelList[0].height;
			}
			return _labelHeight;
		}
	}

	/// <summary>
	/// 文本框内容结算 需要必须断开缓冲区内未加入的Label并计算下一行需求数据
	/// </summary>
	//需注意真正的切换行，避免缓存区调用造成的引发不必要的计算bug
	private bool ChangeLine()
	{
		// TopRight text cannot wrap in place, so a second line switches every widget to a TopLeft
		// pivot and relays out everything left-aligned; false tells callers to stop.
		if (modelType == ModelType.TopRight && !isVirtualLeft)
		{
			foreach (var label in labelList)
				label.pivot = UIWidget.Pivot.TopLeft;
			foreach (var sprite in spriteList)
				sprite.pivot = UIWidget.Pivot.TopLeft;
			RefreshText(true);
			return false;
		}

		currentLineWidth = 0;//当前行已添加宽度归零
		currentInputPos.x = 0;
		// The next line starts one line height plus any image overhang lower; for example, 25 + 15
		// moves y from 0 to -40.
		currentInputPos.y -= labelHeight + currentLineLabelYOffset;
		foreach (Transform child in currentLineLabelList)
			child.localPosition -= new Vector3(0f, currentLineLabelYOffset, 0f);
		currentLineLabelYOffset = 0;

		currentLineLabelList.Clear();//行内对象清空
		return true;
	}

	private int currentLineWidth;//当前行已添加宽度
	private UILabel currentLabel;//当前标签
	private int currentLineLabelYOffset;//当前纵下方向标签Y轴偏移
	


	/// <summary>
	/// 截断当前标签，后面的内容重新生成label
	/// </summary>
	void CutLabel()
	{
		if (currentLabel == null)
			return;

		// The next item starts after the closed label: to its right in left-aligned passes, while
		// TopRight keeps x at 0 and shifts earlier items left instead. In the last branch
		// modelType is TopLeft, so the sign is +1.
		if (isVirtualLeft)
			currentInputPos.x += currentLabel.width;
		else if (!isVirtualLeft && modelType == ModelType.TopRight)
			currentInputPos.x = 0;
		else
			currentInputPos.x += (int)modelType * currentLabel.width;

		currentLabel = null;
		lastWidth = 0;
	}

	int lastWidth;

	//注焦点处理Init调用
	#region 自定义
	private Vector2 currentInputPos = Vector2.zero;//上一个内容X,Y坐标的下
	#endregion

	/// <summary>
	/// 对象自适应后 禁用多余对象
	/// </summary>
	void DisableUselessObj()
	{
		// Widgets past the counts used in this pass stay pooled but disabled, ready for a later
		// pass.
		for (int i = spriteI; i < spriteList.Count; i++)
			spriteList[i].enabled = false;
		for (int i = labelI; i < labelList.Count; i++)
			labelList[i].enabled = false;
	}

	/// <summary>
	/// 得到或创建空余sprite
	/// </summary>
	UISprite GetOrCreateNewUISprite()
	{
		if (spriteI < spriteList.Count)
		{
			UISprite sprite = spriteList[spriteI++];
			sprite.enabled = true;
			return sprite;
		}
		spriteI++;
		GameObject spriteObj = CreateNewObj();
		UISprite new_sprite = spriteObj.AddComponent<UISprite>();
		InitUISpriteForThis(new_sprite);
		spriteList.Add(new_sprite);
		return new_sprite;
	}

	/// <summary>
	/// 得到或创建空余label
	/// </summary>
	UILabel GetOrCreateNewUILabel()
	{
		if (labelI < labelList.Count)
		{
			UILabel label = labelList[labelI++];
			label.enabled = true;
			return label;
		}
		labelI++;
		GameObject labelObj = CreateNewObj();
		UILabel new_label = labelObj.AddComponent<UILabel>();
		InitUILabelForThis(new_label);
		labelList.Add(new_label);
		return new_label;
	}

	GameObject CreateNewObj()
	{
		// New widget objects become children of this component at its local origin with unit
		// scale, so their local positions are the layout coordinates.
		return new GameObject
		{
			transform =
			{
				parent = transform,
				localPosition = Vector3.zero,
				localScale = Vector3.one,
				localRotation = Quaternion.Euler(0, 0, 0)
			}
		};
	}



	void InitUILabelForThis(UILabel label)
	{
		label.bitmapFont = nguiFont;
		label.fontSize = fontSize;
		// ResizeFreely lets the label's width follow its text, and AddNewChar relies on this to
		// measure each character.
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.color = color;
		label.supportEncoding = false;
		label.depth = depth;
		label.effectStyle = useOutLine ? UILabel.Effect.Outline : UILabel.Effect.None;
		label.effectDistance = new Vector2(distanceX, distanceX);
		label.effectColor = outlineColor;
		label.supportEncoding = true;
		if (modelType == ModelType.TopLeft || isVirtualLeft)//这里注意下,调试前颜色改了不算
			label.pivot = UIWidget.Pivot.TopLeft;
		else if (!isVirtualLeft)
			label.pivot = UIWidget.Pivot.TopRight;
	}

	//最下面紧随rich跳转bg节点的横向背景高度
	public int addBgHight;

	public UISprite bg_;
	
	void InitUISpriteForThis(UISprite sprite)
	{
		sprite.atlas = nguiAtlas;
		sprite.depth = depth;
		if (modelType == ModelType.TopLeft || isVirtualLeft)
			sprite.pivot = UIWidget.Pivot.TopLeft;
		else if (!isVirtualLeft)
			sprite.pivot = UIWidget.Pivot.TopRight;
	}

	List<Transform> currentLineLabelList = new List<Transform>();//当前行的列表标签

	List<Transform> rightTypeFirstLineList = new List<Transform>();//实时得到右上原点该行被添加对象列表	

	List<string> bbCodeStrings = new List<string>();		//bbCode集合

	int bbCodeIndex;					//bbCode索引

	bool isNeedAddBbCode;				//是否需要添加bbCode

	bool isAddComplete = true;			//颜色bbCode是否成对

	#endregion

	//清空对象池
	public void ClearList()
	{
		spriteList.Clear();
		labelList.Clear();
		NGUIUtility.ClearChildren(gameObject, 0);
	}

	private bool isEscape;  //#文字是否已转义
	private bool isVirtualLeft;  //是否是虚拟左上原点
}
