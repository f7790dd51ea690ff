/*
 * Holds one kill-feed line. SetParameters stores two names, their sides and an action word. On a
 * timer, Update rebuilds the rich-text line and counts an alpha value down until the object
 * destroys itself. Each name is wrapped in a color tag chosen by its enemy flag.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    /// <summary>
    /// This class controls the lifetime of each kill notification text element on the screen
    /// </summary>
    public class KillNotification : MonoBehaviour
    {
        public Text Action;
        private string name1Str;
        private string name2Str;
        private string actionStr;
        private bool IsEnemy1;
        private bool IsEnemy2;

        /// <summary>
        /// Countdown from 1. SetParameters resets it, so reusing a line restarts its lifetime.
        /// </summary>
        private float alphaAction = 1;
        private float delta = 0.02f;
        private float lastUpdateTime;

        void Start()
        {
        }

        public void SetParameters(string name1, bool isEnemy1, string action, string name2, bool isEnemy2)
        {
            actionStr = action;
            name1Str = name1;
            name2Str = name2;
            IsEnemy1 = isEnemy1;
            IsEnemy2 = isEnemy2;
            alphaAction = 1;
        }

        void Update()
        {
            // Make text notifications disappear one for one with the delta below

            if (Time.time - lastUpdateTime > delta)
            {
                Color actionColor = Action.color;

                // About 100 steps of 0.01 take alpha from 1 to 0, and the steps are at least 0.02
                // seconds apart, so a line lives for at least about two seconds.
                alphaAction -= 0.01f;

                string coloredName1;
                if (IsEnemy1)
                {
                    coloredName1 = $"<color=#F14141ff>{name1Str}</color>";
                }
                else
                {
                    coloredName1 = $"<color=#79E73Eff>{name1Str}</color>";
                }

                actionColor = new Color(actionColor.r, actionColor.g, actionColor.b, alphaAction);

                string coloredName2;
                // The second name gets the enemy color only when it is present; an empty name
                // still gets a friendly tag, which shows nothing.
                if (IsEnemy2 && !string.IsNullOrEmpty(name2Str))
                {
                    coloredName2 = $"<color=#F14141ff>{name2Str}</color>";
                }
                else
                {
                    coloredName2 = $"<color=#79E73Eff>{name2Str}</color>";
                }

                // Unity UI Text reads the color tags as rich text, so each name shows in its
                // side's color.
                Action.text = $"{coloredName1} {actionStr} {coloredName2}";

                if (alphaAction <= 0)
                    Destroy(gameObject);

                // lastUpdateTime starts at 0, so the first step runs as soon as Time.time passes
                // 0.02.
                lastUpdateTime = Time.time;
            }
        }
    }
}
