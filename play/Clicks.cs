using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The pointer's part: buttons as a scene's prefabs hold them, and a player's click on one, or drag
    /// or pick of a slider or dropdown, by its object's name. Any scene's builder makes its buttons with
    /// Add; a click finds them among those shown, whichever scene or page made them.
    /// </summary>
    public static class Clicks
    {
        static Button hovered;

        /// <summary>A button on the object, over a graphic that takes the pointer (an Image unless the object has one), calling onClick if given.</summary>
        public static Button Add(GameObject go, UnityAction onClick = null)
        {
            if (go.GetComponent<Graphic>() == null) go.Add<Image>();
            var button = go.Add<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>What an event trigger on the button calls when the pointer enters and leaves it.</summary>
        public static void OnPointer(Button button, UnityAction enter, UnityAction exit)
        {
            var trigger = button.gameObject.Add<PointerTrigger>();
            trigger.Enter.AddListener(enter);
            trigger.Exit.AddListener(exit);
        }

        /// <summary>A player can use a button, slider or dropdown that is shown, interactable and whose graphic takes the pointer.</summary>
        public static bool Clickable(Selectable control)
        {
            Graphic graphic = control.GetComponent<Graphic>();
            return control.interactable && control.isActiveAndEnabled && (graphic == null || graphic.raycastTarget);
        }

        /// <summary>The buttons a player can click now, in the order their scenes made them.</summary>
        public static Button[] Now() => Object.FindObjectsOfType<Button>().Where(Clickable).ToArray();

        public static Button Find(string name) => Now().FirstOrDefault(b => b.name == name);

        /// <summary>The pointer moves from the button it was on to this one and clicks it; false, and nothing done, when no clickable button has the name.</summary>
        public static bool Click(string name)
        {
            Button button = Find(name);
            if (button == null) return false;
            if (hovered != button)
            {
                if (hovered != null) hovered.GetComponent<PointerTrigger>()?.Exit.Invoke();
                hovered = button;
                button.GetComponent<PointerTrigger>()?.Enter.Invoke();
            }
            button.onClick.Invoke();
            return true;
        }

        /// <summary>Drags a slider to the value or picks a dropdown's option by its index; false, and nothing done, when no control of the name can be used now or the value is outside its range.</summary>
        public static bool Set(string name, float value)
        {
            Selectable control = Object.FindObjectsOfType<Selectable>().FirstOrDefault(c => c.name == name && Clickable(c));
            if (control is Slider slider && value >= slider.minValue && value <= slider.maxValue) slider.value = value;
            else if (control is Dropdown dropdown && value == (int)value && value >= 0 && value < dropdown.options.Count) dropdown.value = (int)value;
            else return false;
            return true;
        }
    }

    /// <summary>The pointer's enter and exit entries of an event trigger, as a prefab joins them.</summary>
    public class PointerTrigger : MonoBehaviour
    {
        public UnityEvent Enter = new UnityEvent();
        public UnityEvent Exit = new UnityEvent();
    }
}
