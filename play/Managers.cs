using Naninovel.UI;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The manager group as the first scene holds it, started as the intro starts it, and the Naninovel UI it keeps.
    /// </summary>
    public static class Managers
    {
        public static GameObject Build()
        {
            GameObject root = Scene.Root("ManagerGroup");
            root.Add<ManagerGroup>();
            root.Add<PlayerManager>();
            root.Add<StageManager>();
            root.Add<ZalveTor.AudioManager>();
            root.Add<AVGManager>();
            root.Add<PageManager>();
            root.SetActive(true);
            ManagerGroup.instance.Init();
            NaninovelUI.Build();
            return root;
        }
    }
}
