/*
 * Lazily created singleton that tracks open guild panels so they can be closed together.
 * RegistGuildPanel ignores null and duplicates. DestoryAllPanel ends each tracked panel, while
 * Release forgets them without ending any.
 */
using System.Collections.Generic;

namespace Base
{
    public class GuildUIManager
    {
        private static GuildUIManager instance_ = null;

        private List<UIComponent> mGuildPanels = new List<UIComponent>();

        public static GuildUIManager GetInstance()
        {
            if (instance_ == null)
            {
                instance_ = new GuildUIManager();
            }
            return instance_;
        }

        public void RegistGuildPanel(UIComponent panel)
        {
            if (panel != null && !mGuildPanels.Contains(panel))
            {
                mGuildPanels.Add(panel);
            }
        }

        public void RemoveGuildPanel(UIComponent panel)
        {
            mGuildPanels.Remove(panel);
        }

        public void DestoryAllPanel()
        {
            // Iterating over a copy after clearing means that an End which calls RemoveGuildPanel
            // cannot change the list being looped over.
            List<UIComponent> panels = new List<UIComponent>(mGuildPanels);
            mGuildPanels.Clear();
            foreach (UIComponent panel in panels)
            {
                if (panel != null)
                {
                    panel.End();
                }
            }
        }

        public void Release()
        {
            mGuildPanels.Clear();
        }
    }
}
