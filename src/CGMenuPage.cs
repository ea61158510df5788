using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a CG needs to unlock: the story whose "Story_N" key opens it, and its images.
/// </summary>
[System.Serializable]
public class CGProgressLimitData
{
    public int Limit;
    public List<Sprite> Images = new List<Sprite>();
}

/// <summary>
/// The CG gallery: each preview shows its CG or the lock, and an open one shows in the CG view.
/// </summary>
public class CGMenuPage : CGLibraryPage
{
    public Sprite LockPreview;
    [SerializeField] private List<CGPreview> Previews;
    [SerializeField] private List<CGProgressLimitData> Datas;
    [SerializeField] private CGView cgView;

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < Previews.Count; i++)
        {
            Previews[i].SetData(this, Datas[i]);
        }
    }

    public void ShowCGView(List<Sprite> Images)
    {
        cgView.Show(Images);
    }
}
