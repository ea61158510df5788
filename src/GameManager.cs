using UnityEngine;

/// <summary>
/// The stage's battle UI: the two HP bars, the weapon UI and the result page.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager s_Instance;

    public HPBar Player_HP;
    public HPBar Enemy_HP;

    [SerializeField] private WeaponUI weaponUI;
    [SerializeField] private BattleResultPage battleResultPage;

    public static GameManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate a GameManager object. \n You have to have exactly one GameManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public void Win()
    {
        battleResultPage.ShowReslut(true);
    }

    public void Lose()
    {
        battleResultPage.ShowReslut(false);
    }

    /// <summary>
    /// Called when the start banner ends; the player's HP bar shows the health the battle starts with.
    /// </summary>
    public void BattleStart()
    {
        print("BattleStart");
        PlayerUnit player = PlayerControl.instance.player;
        Player_HP.SetHP(player.currentHealth, player.maxHealth);
    }

    public void ChangeWeapon(int Index)
    {
        weaponUI.ShowWeapon(Index);
    }
}
