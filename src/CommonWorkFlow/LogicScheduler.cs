using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// Delayed actions run from GameController.Update. Delays count down in scaled frame time, and
    /// scheduling again under a key replaces the entry still pending under it.
    /// </summary>
    public class LogicScheduler
    {
        private class ScheduleItem
        {
            public Action action;
            public float delay;
            public string key;
        }

        private List<ScheduleItem> items = new List<ScheduleItem>();
        private List<ScheduleItem> dueItems = new List<ScheduleItem>();

        public void Schedule(Action action, float delaySeconds, string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                items.RemoveAll(item => item.key == key);
            }
            ScheduleItem newItem = new ScheduleItem();
            newItem.action = action;
            newItem.delay = delaySeconds;
            newItem.key = key;
            items.Add(newItem);
        }

        /// <summary>
        /// Due actions leave the list before they run, so an action may schedule itself again
        /// under its own key; the new entry starts counting on the next frame.
        /// </summary>
        public void OnLogicLoop(int frameIndex)
        {
            float deltaTime = Time.deltaTime;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].delay -= deltaTime;
                if (items[i].delay <= 0)
                {
                    dueItems.Add(items[i]);
                    items.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < dueItems.Count; i++)
            {
                if (dueItems[i].action != null)
                {
                    dueItems[i].action();
                }
            }
            dueItems.Clear();
        }
    }
}
