// The UI panel prefabs the game opens (subscription, settings, language, rating, new-line effect),
// built in code with the children and fields their scripts look for.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    static class Panels
    {
        public static GameObject Subscription()
        {
            // Each panel hangs its script's fields on children made here; the script sits on the
            // root, which gets no parent.
            GameObject go = Go("subscriptionPanel", null, true);
            SubscriptionPanel panel = go.Add<SubscriptionPanel>();
            panel.closeBtn = Btn(go.transform, "closeBtn");
            // The two extra names become children of the button. The next two lines need each of
            // them to carry a Text.
            panel.buyBtn = Btn(go.transform, "buyBtn", "buyText1", "buyText2");
            panel.buyBtn.transform.Find("buyText1").GetComponent<Text>().text = "Subscribe";
            panel.buyBtn.transform.Find("buyText2").GetComponent<Text>().text = "$7.99 per month";
            panel.privacyPolicyBtn = Btn(go.transform, "privacyPolicyBtn");
            panel.termsofuseBtn = Btn(go.transform, "termsofuseBtn");
            return go;
        }

        public static GameObject Settings()
        {
            GameObject go = Go("setPanel", null, true);
            // Only the five named buttons are made, and SetUI gets no fields. Anything it needs
            // has to be found under these child names.
            foreach (string b in new[] { "secretBtn", "languageBtn", "dianzhanBtn", "closeBtn", "removeAdsBtn" }) Btn(go.transform, b);
            go.Add<SetUI>();
            return go;
        }

        public static GameObject Language()
        {
            GameObject go = Go("languagePanel", null, true);
            // The loop below runs exactly nine times, so this array must keep nine entries. Entry
            // i labels "Button" + i; for example, "English" goes on Button1.
            string[] names = { "中文", "English", "日本語", "한국어", "Deutsch", "Français", "Nederlands", "العربية", "Русский" };
            for (int i = 0; i < 9; i++)
            {
                // Each language button also gets a "gou" child beside its label.
                Button b = Btn(go.transform, "Button" + i, "Text", "gou");
                b.transform.Find("Text").GetComponent<Text>().text = names[i];
            }
            Btn(go.transform, "closeBtn", "Text");
            go.Add<MyLanguageUI>();
            return go;
        }

        /// <summary>
        /// Two sub-panels are built. The star rating lives under scorePanel, and commentPanel
        /// starts inactive.
        /// </summary>
        public static GameObject Evaluate()
        {
            GameObject go = Go("evaluatePanel", null, true);
            UIEvaluatePanel panel = go.Add<UIEvaluatePanel>();
            Transform score = Go("scorePanel", go.transform, true).transform;
            panel.scorePanel = score;
            panel.m_AssetText = Txt(score, "assetText");
            panel.m_CloseBut = Btn(score, "closeBtn");
            panel.m_NextTimeBut = Btn(score, "nextTimeBtn", "Text");
            panel.m_NextTimeBut_Text = panel.m_NextTimeBut.transform.Find("Text").GetComponent<Text>();
            panel.m_ContinueBut = Btn(score, "continueBtn", "Text");
            panel.m_ContinueBut_Text = panel.m_ContinueBut.transform.Find("Text").GetComponent<Text>();
            panel.m_StarsArray = new UIEvaluateStarsButton[5];
            // Each of the five stars gets its own Button and a "mask" child. The cast to
            // RectTransform needs Go with true to have given the star one, or it throws.
            for (int i = 0; i < 5; i++)
            {
                GameObject star = Go("star" + i, score, true);
                UIEvaluateStarsButton s = star.Add<UIEvaluateStarsButton>();
                s.m_Rect = (RectTransform)star.transform;
                s.m_StarsButton = star.Add<Button>();
                s.m_StarsMask = Go("mask", star.transform, true);
                panel.m_StarsArray[i] = s;
            }
            panel.m_Finger = (RectTransform)Go("finger", score, true).transform;
            panel.nostarTxt = Txt(score, "nostarTxt").transform;
            panel.star4Txt = Txt(score, "star4Txt").transform;
            // Each award text carries an "awardText" child. Both are hidden until the panel shows
            // one.
            Txt(panel.star4Txt, "awardText");
            panel.star5Txt = Txt(score, "star5Txt").transform;
            Txt(panel.star5Txt, "awardText");
            panel.star4Txt.gameObject.SetActive(false);
            panel.star5Txt.gameObject.SetActive(false);
            GameObject comment = Go("commentPanel", go.transform, true).Inactive();
            panel.commentPanel = comment.transform;
            panel.commentSendBtn = Btn(comment.transform, "sendBtn");
            panel.commentCloseBtn = Btn(comment.transform, "closeBtn");
            return go;
        }

        public static GameObject NewBeltEffect()
        {
            // The effect gets an Animation component and a "creamImg" image, and nothing else.
            GameObject go = Go("openNewBeltEffect", null, true);
            OpenNewBeltEffectUI effect = go.Add<OpenNewBeltEffectUI>();
            effect.ani = go.Add<Animation>();
            effect.creamImg = Img(go.transform, "creamImg");
            return go;
        }
    }
}
