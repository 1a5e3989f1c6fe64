/*
 * Plays tips one after another: OnTip queues a tip with its playback coroutine and starts a single
 * draining coroutine if none is running, and each queued play finishes before the next begins. The
 * lazily created singleton lives on a DontDestroyOnLoad object, so it survives scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class TipManager : MonoBehaviour
    {
        private class TipItem
        {
            public GameObject tip;
            public Func<IEnumerator> play;
        }

        private static TipManager instance_;
        private Queue<TipItem> tips_ = new Queue<TipItem>();
        private bool isPlaying_;

        public static TipManager GetInstance()
        {
            if (instance_ == null)
            {
                GameObject go = new GameObject("TipManager");
                DontDestroyOnLoad(go);
                instance_ = go.AddComponent<TipManager>();
            }
            return instance_;
        }

        public void OnTip(GameObject tip, Func<IEnumerator> play)
        {
            TipItem item = new TipItem();
            item.tip = tip;
            item.play = play;
            tips_.Enqueue(item);
            // isPlaying_ keeps a second drain loop from starting; the running loop picks up tips
            // queued meanwhile.
            if (!isPlaying_)
            {
                StartCoroutine(PlayTips());
            }
        }

        private IEnumerator PlayTips()
        {
            isPlaying_ = true;
            while (tips_.Count > 0)
            {
                TipItem item = tips_.Dequeue();
                // Tips destroyed while waiting compare equal to null in Unity and are skipped
                // without playing.
                if (item.tip != null)
                {
                    yield return StartCoroutine(item.play());
                }
            }
            isPlaying_ = false;
        }
    }
}
