/*
 * Base for game menus that stores the shared MetaGameController and then runs the OnSetup hook.
 */
using UnityEngine;
using UnityEngine.UI;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit;

public class UIMenu : UIMenuBase
{
    protected MetaGameController metaGameController;

    public void Setup(MetaGameController controller)
    {
        metaGameController = controller;
        OnSetup();
    }

    public virtual void OnSetup()
    {
    }
}
