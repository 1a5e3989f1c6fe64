/*
 * Plays a two-stage red packet opening effect. Init shows the closed packet with its click
 * collider off for 0.15 seconds, and a tap swaps to the second effect. One second later the stored
 * reward JSON goes to RewardManager, and the objects then return to their initial state.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
	public class RedPacketEffetCtr
	{
		private LSharpBehavior mBehavoir;
		private GameObject mEffectObj;
		private GameObject mEffect1;
		private GameObject mEffect2;
		private JsonValue mDataJson;
		public RedPacketEffetCtr (LSharpBehavior behavior)
		{
			mBehavoir = behavior;
			mEffect1 = mBehavoir.GetCtrl ("xhb_effect");
			mEffect2 = mBehavoir.GetCtrl ("xhb_effect_2");
			mEffectObj = mBehavoir.GetCtrl ("EffectObj");
			mEffectObj.SetActive (false);
			mEffect1.SetActive (true);
			mEffect2.SetActive (false);
		}

		public void Init(JsonValue json)
		{
			mEffectObj.SetActive (true);
			mEffect1.SetActive (true);
			mEffect2.SetActive (false);

			mDataJson = json;
			// WaitEffect1 turns the collider back on, so a tap cannot open the packet during the
			// first 0.15 seconds.
			mEffect1.GetComponent<BoxCollider> ().enabled = false;
			mBehavoir.StartCoroutine (WaitEffect1 ());
			UIEventListener.Get(mEffect1).onClick = OnOpenRedPacket;
		}

		public void OnOpenRedPacket(GameObject go)
		{
			mEffect1.SetActive (false);
			mEffect2.SetActive (true);
			mBehavoir.StartCoroutine (WaitEffect2 ());
		}

		private IEnumerator WaitEffect1()
		{
			yield return new WaitForSeconds (0.15f);
			mEffect1.GetComponent<BoxCollider> ().enabled = true;
		}

		private IEnumerator WaitEffect2()
		{
			yield return new WaitForSeconds (1f);
			RewardManager.GetInstance ().ProcessCurrency (mDataJson, true, false);
			// Waits one frame after the reward is processed before hiding, which restores the
			// visibility the constructor set up.
			yield return 0;
			mEffectObj.SetActive (false);
			mEffect2.SetActive (false);
			mEffect1.SetActive (true);


		}
	}


}
