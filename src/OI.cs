/*
 * Defines the Remix options page and the three key settings that the update hook reads each frame.
 * Initialize builds one tab with a key binder and a label for each key. The defaults are T to
 * save, Y to load and U to bypass the auto-load.
 */
using UnityEngine;

using Menu.Remix.MixedUI;

namespace zallerio.Checkpointer;

class OI : OptionInterface
{
    /// <summary>
    /// This must be declared before the Configurables, because static initializers run in textual
    /// order and the bindings below use instance.config.
    /// </summary>
    public static OI instance = new OI();

    public static Configurable<KeyCode> saveKey = instance.config.Bind("saveKey", KeyCode.T );
    public static Configurable<KeyCode> loadKey = instance.config.Bind("loadKey", KeyCode.Y);
    public static Configurable<KeyCode> fallKey = instance.config.Bind("fallKey", KeyCode.U);
    public override void Initialize()
    {
        base.Initialize();

        Tabs = new OpTab[]
        {
            new OpTab(this, "Settings")
        };
        Tabs[0].AddItems(new UIelement[]
        {
            new OpKeyBinder (saveKey, new Vector2( 30, 550), new Vector2(200, 30), true, OpKeyBinder.BindController.AnyController),
            new OpLabel     (250, 553, "Save checkpoint"),

            new OpKeyBinder (loadKey, new Vector2( 30, 500), new Vector2(200, 30), true, OpKeyBinder.BindController.AnyController),
            new OpLabel     (250, 503, "Load checkpoint"),

            new OpKeyBinder (fallKey, new Vector2( 30, 450), new Vector2(200, 30), true, OpKeyBinder.BindController.AnyController),
            new OpLabel     (250, 453, "Hold to bypass auto-load checkpoint in bottomless pits")
        });
    }
}
