// Stand-in for the Unity engine's events, its UI package (Image, Button, Toggle, Text) and the
// TextMesh Pro text components. Plain: the values are kept for the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners only; they are not serialized, so a clone starts without them.</summary>
    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] protected List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) => (listeners ??= new List<TAction>()).Add(call);
        protected TAction[] Calls => listeners?.ToArray() ?? new TAction[0];
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var call in Calls) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var call in Calls) call(arg0, arg1);
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public partial class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public float fillAmount { get; set; } = 1;
    }

    public partial class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; }
    }

    public partial class Selectable : Behaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    public partial class Button : Selectable
    {
    }

    public partial class Toggle : Selectable
    {
        /// <summary>
        /// Setting isOn raises no event, unlike Unity's Toggle, which invokes onValueChanged when
        /// the value changes.
        /// </summary>
        [field: SerializeField] public bool isOn { get; set; }
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center = 514,
    }

    public partial class TMP_Text : UnityEngine.UI.Graphic
    {
        [field: UnityEngine.SerializeField] public string text { get; set; }
        [field: UnityEngine.SerializeField] public float fontSize { get; set; } = 36;
        [field: UnityEngine.SerializeField] public TextAlignmentOptions alignment { get; set; }
    }

    public partial class TextMeshPro : TMP_Text
    {
    }

    public partial class TextMeshProUGUI : TMP_Text
    {
    }
}
