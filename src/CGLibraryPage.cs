/*
 * Base class for library pages: Show activates the object and then calls the overridable Init, and
 * Back hides the page unless a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CGLibraryPage : MonoBehaviour
{
    public virtual void Init() 
    {
        print("Init:" + gameObject.name);
    }
    public virtual void Back() 
    {
        Hide();
    }
    public virtual void Select(int Index, float PosX) { 
    }

    public virtual void Show(){
        print("Show:" + gameObject.name);
        gameObject.SetActive(true);
        // Init runs only after the object is active.
        Init();
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
}
