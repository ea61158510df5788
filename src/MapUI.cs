using System.Collections.Generic;
using UnityEngine;

namespace Naninovel.UI
{
    /// <summary>
    /// The world map page. Each time it opens, its stage buttons decide from progress whether they
    /// show, and fade in.
    /// </summary>
    public class MapUI : MonoBehaviour
    {
        [SerializeField] private List<StageButton> stageButtons;

        public void OnEnable()
        {
            for (int i = 0; i < stageButtons.Count; i++)
            {
                stageButtons[i].Init(i, this);
                stageButtons[i].FadeIn();
            }
        }
    }
}
