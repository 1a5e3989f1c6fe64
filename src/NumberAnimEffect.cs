/*
 * Animates a number counting up over changeTime seconds. The number goes either into targetLabel,
 * with a prefix and zero padding, or digit by digit across multiLabels. Each Play variant stores
 * the start value, increment and start time and sets isPlaying_. Update then interpolates linearly
 * each frame until changeTime passes, and OnEndPlaying writes the final value, resets colors and
 * may fire a callback. PlayCoin first converts both values through a hero-level coin formula.
 */
using UnityEngine;
using System;

public class NumberAnimEffect : MonoBehaviour
{
    private static string CURRENCY_FORMAT = "{0:N0}";

	public UILabel targetLabel;

    public UILabel[] multiLabels;//单个label滚动效果

	/// <summary>
	/// Minimum digit count; GetNumStr pads shorter numbers with leading zeros.
	/// </summary>
	public int fixedBit;

	public bool isChangeColor;

	public bool isCommaNum;

	public bool isUseMultiLabel;

	public float changeTime = 1f;

	public string prefix = string.Empty;

	private int startNum_;

	private int addNum_;

	private float startTime_;

	private bool isPlaying_;

	private static Color whiteColor = new Color(220F / 255F, 210F / 255F, 196F / 255F, 1F);

    private static Color greenColor = new Color(142F / 255F, 197F / 255F, 98F / 255F, 1F);
    /// <summary>
    /// Restored at the end only when isTurnBackColor_ is set.
    /// </summary>
    private Color preColor_ = new Color(220F / 255F, 210F / 255F, 196F / 255F, 1F);

	private bool isPlayCoin_;

	private int totalCoin_;

	private bool isTurnBackColor_;

	private SystemDelegate.VoidDelegate callback_;

	/// <summary>
	/// This overload does not reset callback_, isTurnBackColor_ or isPlayCoin_, so values set by an
	/// earlier Play or PlayCoin call still apply at the end.
	/// </summary>
	public virtual void Play(int startNum, int add)
	{
		startNum_ = startNum;

		addNum_ = add;

		startTime_ = Time.time;

		if (isUseMultiLabel)
		{
			SetMultiLabelContent(startNum_);
		}
		else
		{
			targetLabel.text = prefix + GetNumStr(startNum_);
		}

		if (isChangeColor)
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelColor(greenColor);
			}
			else
			{
				targetLabel.color = greenColor;
			}
		}

		isPlaying_ = true;
	}

	public virtual void Play(int startNum, int add, bool isTurnBackColor, SystemDelegate.VoidDelegate callback)
	{
		callback_ = callback;

		// Captures the label color before it is turned green, so OnEndPlaying can restore it.
		preColor_ = targetLabel.color;

		isTurnBackColor_ = isTurnBackColor;

		startNum_ = startNum;
		
		addNum_ = add;
		
		startTime_ = Time.time;

		if (isUseMultiLabel)
		{
			SetMultiLabelContent(startNum_);
		}
		else
		{
			targetLabel.text = prefix + GetNumStr(startNum_);
		}
		
		if (isChangeColor)
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelColor(greenColor);
			}
			else
			{
				targetLabel.color = greenColor;
			}
		}
		
		isPlaying_ = true;
	}

	public virtual void PlayCoin(int startNum, int add, bool isPlayCoin, bool withPrefix = true)
	{
		isPlayCoin_ = isPlayCoin;

		// Total coins = (start + add) × (hero level + FishCoinParam) × FishCoinRate, rounded by
		// Convert.ToInt32. The start value is converted the same way.
		totalCoin_ = Convert.ToInt32((startNum + add) * (1f * (HeroManager.GetInstance().GetLevel() + GlobalConfig.FishCoinParam)) * GlobalConfig.FishCoinRate);

		prefix = withPrefix ? LanguageManager.GetInstance().GetText("dialog_fish_coin_count") : string.Empty;

		startNum_ = Convert.ToInt32(startNum * (1f * (HeroManager.GetInstance().GetLevel() + GlobalConfig.FishCoinParam)) * GlobalConfig.FishCoinRate);

		// Taking the difference of the two converted values makes the animation end exactly on
		// totalCoin_.
		addNum_ = totalCoin_ - startNum_;

		startTime_ = Time.time;
		
		if (isUseMultiLabel)
		{
			SetMultiLabelContent(startNum_);
		}
		else
		{
			targetLabel.text = prefix + GetNumStr(startNum_);
		}
		
		if (isChangeColor)
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelColor(greenColor);
			}
			else
			{
				targetLabel.color = greenColor;
			}
		}
		
		isPlaying_ = true;
	}

	public void Update()
	{
		if (!isPlaying_)
		{
			return;
		}

		UpdateEffect();
	}

	protected void UpdateEffect()
	{
		float fNum = Time.time - startTime_;
		
		// Example: start 100, add 50, changeTime 1 and 0.4 s elapsed give 100 + 50 × 0.4 = 120.
		int curNum = (int)(startNum_ + addNum_ * fNum / changeTime);

		if (isUseMultiLabel)
		{
			SetMultiLabelContent(curNum);
		}
		else
		{
			targetLabel.text = prefix + GetNumStr(curNum);
		}

		// The final frame can overshoot the target, but OnEndPlaying overwrites it in the same
		// call.
		if (fNum > changeTime)
		{
			OnEndPlaying();
		}
	}

	protected virtual void OnEndPlaying()
	{
		isPlaying_ = false;

		// In coin mode totalCoin_ equals startNum_ + addNum_, so both branches show the same end
		// value.
		if (isPlayCoin_)
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelContent(totalCoin_);
			}
			else
			{
				targetLabel.text = prefix + GetNumStr(totalCoin_);
			}
		}
		else
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelContent(startNum_ + addNum_);
			}
			else
			{
				targetLabel.text = prefix + GetNumStr(startNum_ + addNum_);
			}
		}

		// A single label returns to whiteColor, while multi-labels stay green.
		if (isChangeColor)
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelColor(greenColor);
			}
			else
			{
				targetLabel.color = whiteColor;
			}
		}

		// Runs after the white reset and overrides it with the saved color. callback_ fires only
		// in this branch.
		if (isTurnBackColor_)
		{
			if (isUseMultiLabel)
			{
				SetMultiLabelColor(greenColor);
			}
			else
			{
				targetLabel.color = preColor_;
			}
			
			if (callback_ != null)
			{
				callback_();
			}
		}
	}

	/// <summary>
	/// Example: 42 with fixedBit 5 gives "00042". The sign of a negative number counts toward its
	/// length.
	/// </summary>
	protected string GetNumStr(int value)
	{
		string result = value.ToString();

		int bitCount = result.Length;

		for (int i = 0; i < fixedBit - bitCount; i++)
		{
			result = "0" + result;
		}

		return result;
	}

	public bool GetIsPlay()
	{
		return isPlaying_;
	}

    //==============设置数字
    public void SetMultiLabelContent(int num)
    {
        if (multiLabels == null || multiLabels.Length == 0)
        {
            return;
        }

        int numberLength = num.ToString().ToCharArray().Length;

        // A number with more digits than there are labels fills every label with 9. Example: 1234
        // on three labels shows 999.
        if (numberLength > multiLabels.Length)//特殊处理
        {
            foreach (UILabel label in multiLabels)
            {
                label.text = 9 + string.Empty;
            } 
        }
        else
        {
            // Labels are filled from the lowest digit up, so multiLabels[0] holds units. Example:
            // 57 on three labels gives 7, 5, 0.
            foreach (UILabel label in multiLabels)
            {
                int remainder = num % 10;

                num = num / 10;

                label.text = remainder + string.Empty;
            } 
        }
    }

    public void SetMultiLabelColor(Color color)
	{
        if (multiLabels == null || multiLabels.Length == 0)
        {
            return;
        }

        foreach (UILabel label in multiLabels)
        {
            label.color = color;
        }
	}
}
