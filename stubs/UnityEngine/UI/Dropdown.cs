// Stand-in for UnityEngine.UI.Dropdown: option list and caption refresh; the pop-up list is a flag.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            [SerializeField]
            private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField]
            private List<OptionData> m_Options;

            public OptionDataList()
            {
                options = new List<OptionData>();
            }

            public List<OptionData> options
            {
                get { return m_Options; }
                set { m_Options = value; }
            }
        }

        [SerializeField]
        private Text m_CaptionText;

        [SerializeField]
        private Image m_CaptionImage;

        [SerializeField]
        private int m_Value;

        [SerializeField]
        private OptionDataList m_Options = new OptionDataList();

        private bool m_Expanded;

        public List<OptionData> options
        {
            get
            {
                if (m_Options == null)
                {
                    m_Options = new OptionDataList();
                }
                return m_Options.options;
            }
            set
            {
                if (m_Options == null)
                {
                    m_Options = new OptionDataList();
                }
                m_Options.options = value;
                RefreshShownValue();
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = null;
            if (options.Count > 0)
            {
                data = options[Mathf.Clamp(m_Value, 0, options.Count - 1)];
            }
            if (m_CaptionText != null)
            {
                m_CaptionText.text = data != null && data.text != null ? data.text : string.Empty;
            }
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// Show only sets the expanded flag here, whereas Unity builds the pop-up list from the
        /// dropdown's template with one toggle per option.
        /// </summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Expanded)
            {
                return;
            }
            m_Expanded = true;
        }

        /// <summary>
        /// Hide only clears the flag, whereas Unity also destroys the pop-up list it built.
        /// </summary>
        public void Hide()
        {
            m_Expanded = false;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        public virtual void OnCancel(BaseEventData eventData)
        {
            Hide();
        }

        internal override void OnEngineDisabled()
        {
            m_Expanded = false;
            base.OnEngineDisabled();
        }
    }
}
