/*
 * Serializable set of effect and UI clips grouped by game area, stored in the AudioSettings asset
 * and exposed through AudioController.Sounds once Init has run. Header and Space attributes only
 * label and separate the groups in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Sounds
{
    #region MAP
    [Header("Map")]
    public AudioClip nodeSelect;
    #endregion

    #region CHARACTER
    [Header("Character")]
    public AudioClip[] characterHit;
    public AudioClip reflection;
    public AudioClip getScroll;
    public AudioClip playerDeath;
    public AudioClip[] buff;
    #endregion

    #region DECK
    [Header("Deck")]
    public AudioClip useDeckItem;
    public AudioClip deckBag;
    public AudioClip deckSpawn;
    #endregion

    #region BUFF
    [Header("Buff")]
    public AudioClip showPower;
    public AudioClip hidePower;
    public AudioClip showShield;
    public AudioClip hideShield;
    #endregion

    #region ENEMY
    [Space(5)]
    [Header("Enemy")]
    public AudioClip[] enemyScreems;
    public AudioClip[] enemyAttack;
    public AudioClip[] enemyDeath;
    #endregion

    #region REWARD
    [Header("Reward")]
    public AudioClip rewardOpen;
    public AudioClip rewardItemOpen;
    public AudioClip rewardSelect;
    public AudioClip rewardGet;
    #endregion
    
    #region GAME
    [Header("Game")]
    public AudioClip[] turnChange;
    public AudioClip battleWin;
    public AudioClip battleLose;
    public AudioClip gameOver;
    #endregion

    #region SHOP
    [Header("Shop")]
    public AudioClip itemBuy;
    #endregion

    #region UI
    [Header("UI")]
    public AudioClip uiTap;
    public AudioClip uiDoubleTap;
    public AudioClip uiMetalTap;
    public AudioClip uiMetalEquip;
    public AudioClip uiNotifyHit;
    public AudioClip uiSwitchBtn;
    public AudioClip uiPencilTap;
    public AudioClip uiSwish;
    public AudioClip uiLever;
    #endregion

    #region TUTORIAL
    [Header("Tutorial")]
    public AudioClip messageOpen;
    public AudioClip ghostIn;
    #endregion

    #region INFO_UI
    [Header("Info UI")]
    public AudioClip getGold;
    #endregion
}
