/*
 * When any collider enters this trigger, turns on Naninovel input processing and starts loading
 * and playing ScriptName from Label without waiting for it.
 */
using UnityEngine;
using Naninovel; //載入Naninovel相關功能
using Naninovel.UI;

public class DialogueTrigger : MonoBehaviour
{

    //劇本名稱
    public string ScriptName;
    //第一個劇本標籤
    public string Label;

    private void OnTriggerEnter(Collider other)
    {
        Engine.GetService<IInputManager>().ProcessInput = true; //確認Naninvoel管家正在管理輸入系統
        Engine.GetService<IScriptPlayer>().PreloadAndPlayAsync(ScriptName, label:Label).Forget();
        
    }

}
