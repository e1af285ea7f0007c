// Stand-in for the maker's UI toolkit (menus, counters, gauges, movers, world alignment): working
// replacement written from the game's calls.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit
{
    public static class UIUtils
    {
        /// <summary>Writes into the TMP_Text on the object, or else its UI.Text.</summary>
        internal static void SetText(Component c, string text)
        {
            var tmp = c.GetComponent<TMP_Text>();
            if (tmp != null)
                tmp.text = text;
            else if (c.GetComponent<Text>() is Text txt && txt != null)
                txt.text = text;
        }

        public static void AlignToWorldPosition(Vector3 world, RectTransform rt)
        {
            rt.position = Camera.main.WorldToScreenPoint(world);
        }

        public static void AlignToWorldObject(Transform target, RectTransform rt)
        {
            AlignToWorldPosition(target.position, rt);
        }

        /// <summary>
        /// Whether an active, interactable Button's rect (position ± sizeDelta/2) holds the screen point.
        /// </summary>
        public static bool IsInputOverUIButton(Vector3 screenPos)
        {
            foreach (var button in Object.FindObjectsOfType<Button>())
            {
                var rt = button.transform as RectTransform;
                if (!button.interactable || !button.isActiveAndEnabled || rt == null)
                    continue;
                Vector3 d = screenPos - rt.position;
                if (Mathf.Abs(d.x) <= rt.sizeDelta.x * 0.5f && Mathf.Abs(d.y) <= rt.sizeDelta.y * 0.5f)
                    return true;
            }
            return false;
        }
    }
}

namespace OHM.UnityToolkit.UI
{
    public class UIMenuBase : MonoBehaviour
    {
        [SerializeField]
        protected Animator animator;
        public GameObject toEnableOnShow;
        /// <summary>Whether back hides this menu; a scene turns it off for the screens back must leave shown.</summary>
        [SerializeField]
        private bool hideOnBack = true;

        public bool IsShown => toEnableOnShow.activeSelf;

        public virtual void Show()
        {
            toEnableOnShow.SetActive(true);
            if (animator != null)
                animator.SetBool("Visible", true);
        }

        public virtual void Hide()
        {
            if (animator != null)
                animator.SetBool("Visible", false);
            toEnableOnShow.SetActive(false);
        }

        /// <summary>
        /// Back hides a shown menu that hides on back and reports it handled; any other menu leaves it to others.
        /// </summary>
        public virtual bool OnBack()
        {
            if (!IsShown || !hideOnBack)
                return false;
            Hide();
            return true;
        }

        protected void OnInteraction(string what)
        {
            Debug.Log("UI " + name + ": " + what);
        }
    }

    public class UIMenusController : MonoBehaviour
    {
        public void HideAllExcept(UIMenuBase menu)
        {
            foreach (var m in GetComponentsInChildren<UIMenuBase>(true))
            {
                if (m != menu && m.IsShown)
                    m.Hide();
            }
        }

        /// <summary>
        /// The back key goes to the shown menus, last in hierarchy first, until one handles it.
        /// </summary>
        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
                return;
            var menus = GetComponentsInChildren<UIMenuBase>(true);
            for (int i = menus.Length - 1; i >= 0; i--)
            {
                if (menus[i].IsShown && menus[i].OnBack())
                    break;
            }
        }
    }

    /// <summary>
    /// Counts toward its target frame by frame and shows the value in the text on its object.
    /// </summary>
    public class UIIncrementableCounter : MonoBehaviour
    {
        public float duration = 0.5f;

        private int startValue;
        private int targetValue;
        private float elapsed;

        public int CurrentValue { get; private set; }

        public void Init(int value)
        {
            startValue = targetValue = CurrentValue = value;
            elapsed = duration;
            Display();
        }

        private void Start()
        {
            Display();
        }

        public void SetTargetValue(int value)
        {
            startValue = CurrentValue;
            targetValue = value;
            elapsed = 0;
        }

        private void Update()
        {
            if (CurrentValue == targetValue)
                return;
            elapsed += Time.unscaledDeltaTime;
            float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
            CurrentValue = Mathf.RoundToInt(Mathf.Lerp(startValue, targetValue, t));
            Display();
        }

        private void Display()
        {
            UIUtils.SetText(this, CurrentValue.ToString());
        }
    }

    /// <summary>
    /// Fills toward its target (0..1) frame by frame and shows it in the Image on its object.
    /// </summary>
    public class UIIncrementableGauge : MonoBehaviour
    {
        /// <summary>Fill per second.</summary>
        public float speed = 1f;

        private float targetValue;
        private int level;

        public float CurrentValue { get; private set; }

        public void QuickResetToLevel(int level)
        {
            this.level = level;
            CurrentValue = targetValue = 0;
            Display();
        }

        public void SetTargetValue(float value, int level)
        {
            if (level != this.level)
                QuickResetToLevel(level);
            targetValue = Mathf.Clamp01(value);
        }

        private void Update()
        {
            if (CurrentValue == targetValue)
                return;
            CurrentValue = Mathf.MoveTowards(CurrentValue, targetValue, speed * Time.unscaledDeltaTime);
            Display();
        }

        private void Display()
        {
            var image = GetComponent<Image>();
            if (image != null)
                image.fillAmount = CurrentValue;
        }
    }

    /// <summary>
    /// Moves its RectTransform from where it is when the delay ends to the target's position.
    /// </summary>
    public class UIMoveToTarget : MonoBehaviour
    {
        public RectTransform target;
        public float initialDelay;
        public float duration = 0.5f;

        private bool moving;
        private bool started;
        private float elapsed;
        private Vector3 from;

        private void OnEnable()
        {
            StartMove();
        }

        public void StartMove()
        {
            moving = true;
            started = false;
            elapsed = 0;
        }

        private void Update()
        {
            if (!moving || target == null)
                return;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed < initialDelay)
                return;
            if (!started)
            {
                // The start is read here, so a caller may place the object after enabling it.
                from = transform.position;
                started = true;
            }
            float t = duration > 0 ? Mathf.Clamp01((elapsed - initialDelay) / duration) : 1;
            transform.position = Vector3.Lerp(from, target.position, t);
            if (t >= 1)
                moving = false;
        }
    }

    public class UIAlignToWorldTarget : MonoBehaviour
    {
        public Transform target;

        private void LateUpdate()
        {
            if (target != null)
                UIUtils.AlignToWorldObject(target, transform as RectTransform);
        }
    }
}
