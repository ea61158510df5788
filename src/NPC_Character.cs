/*
 * Shows the shared talk icon while a collider on one of targetLayer's layers is inside this NPC's
 * 2D trigger, and hides it when that collider leaves. Start finds the icon and dialog in the
 * scene. For one specific script name, it also deactivates the NPC once progress reaches 29.
 */
using System.Collections.Generic;
using UnityEngine;
using Naninovel;

public class NPC_Character : MonoBehaviour
{
    public bool IsStory;

    public string scriptName;
    public List<int> StoryIndex;

    [SerializeField]
    private TalkIcon talkIcon;

    [SerializeField]
    private TalkDialog talkDialog;


    [SerializeField]
    private LayerMask targetLayer;

    // Start is called before the first frame update
    void Start()
    {
        if (scriptName.Equals("Melissa"))
        {
            gameObject.SetActive(PlayerManager.instance.m_Data.Progress < 29);
          
        }
        talkIcon = FindObjectOfType<TalkIcon>();
        talkDialog = FindObjectOfType<TalkDialog>();
    }

    
    #region 顯示談話圖示
    public void ShowIcon()
    {
        talkIcon.Show(this);
    }

    public void HideIcon()
    {
        talkIcon.Hide();
    }
    #endregion

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Layer mask test: layer n is selected when bit n of the mask is set, so layer 8 checks
        // the value 256.
        if ((targetLayer.value & 1 << other.gameObject.layer) > 0)
        {
            ShowIcon();
    
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
       
        if ((targetLayer.value & 1 << other.gameObject.layer) > 0)
        {
            HideIcon();
    
        }
    }
}
