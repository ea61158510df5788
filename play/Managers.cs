using Naninovel.UI;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The manager group as the first scene holds it, started as the intro starts it, and the Naninovel UI it keeps.
    /// </summary>
    public static class Managers
    {
        /// <summary>The group; in the first scene (init false) its Init waits for the intro's end, and Naninovel starts itself as the application loads.</summary>
        public static GameObject Build(bool init = true)
        {
            GameObject root = Scene.Root("ManagerGroup");
            root.Add<ManagerGroup>();
            root.Add<PlayerManager>();
            root.Add<StageManager>();
            root.Add<ZalveTor.AudioManager>();
            root.Add<AVGManager>();
            root.Add<PageManager>();
            root.SetActive(true);
            if (init) ManagerGroup.instance.Init();
            else Naninovel.Engine.InitializeAsync();
            NaninovelUI.Build();
            return root;
        }
    }
}
