/*
 * Test panel that swaps the scene's player between characters using one toggle per character.
 * Start finds the Player, or logs an error and destroys this object if there is none. It then
 * wires each toggle to SetCharacterWeapon and turns on the toggle for the current character.
 * Switching rebuilds the player's stats and then sets the character and its weapon.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.UI;

public class WeaponChangeTest : MonoBehaviour
{
    [SerializeField] private SerializedDictionary<PlayerCharacterSO, Toggle> characterDictionary = new SerializedDictionary<PlayerCharacterSO, Toggle>();
    [SerializeField] private Toggle testToggle;

    private Player player;

    private void Start()
    {
        player = FindAnyObjectByType<Player>();
        if (player == null)
        {
            Debug.LogError("Player not found in the scene.");
            Destroy(gameObject);
            return;
        }
        
        foreach (var (CharacterSO, toggle) in characterDictionary)
        {
            toggle.onValueChanged.AddListener(isOn =>
            {
                SetCharacterWeapon(CharacterSO, isOn);
            });
        }
        
        testToggle.onValueChanged.AddListener(isOn =>
        {
            SetDestroyTest(isOn);
        });
        
        // The current character must be a dictionary key or the indexer throws. Setting isOn
        // raises onValueChanged only if the toggle was off.
        characterDictionary[SingletonPass<GameDataManager>.instance.CurrentCharacterSO].isOn = true;
    }
    
    private void SetCharacterWeapon(PlayerCharacterSO characterSO, bool isOn)
    {
        // Turning a toggle off does nothing; only the newly selected one applies a character, and
        // only once the player has stats.
        if (isOn && player.Stats != null)
        {
            #region Character, Weapon Set

            int extraMaxHp = characterSO.Stats.DefaultMaxHp;
            int prevHp = player.CurrentHp;

            // Built from the new character's default max HP and the player's HP from before the
            // swap.
            var saveStats = new SaveStats(extraMaxHp, prevHp);
            
            player.SetStat(saveStats);
            player.SetCharacter(characterSO);
            player.SetWeapon(characterSO.WeaponSO);
                        
            // The weapon is reset only when a weapon behaviour exists and the player can aim.
            if(player.WeaponBehavior && player.CanAim)
              player.WeaponBehavior.ResetWeapon();
                #endregion

            // The test toggle's current state is applied again after every switch.
            SetDestroyTest(testToggle.isOn);
        }
    }

    private void SetDestroyTest(bool isOn)
    {
    }
}
