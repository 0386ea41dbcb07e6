// Stand-in for Unity: UI InputField; the host types by setting text on the focused field.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;

        // Host-facing: the field that ActivateInputField focused last (null once it is destroyed).
        public static InputField focused { get; private set; }

        // Setting the text also shows it in textComponent.
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
            }
        }

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

        public void ActivateInputField() { focused = this; }

        internal static void Reset() { focused = null; }
    }
}
