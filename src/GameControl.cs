/*
 * Runs one battle at a time, starting each time Init is called. Init shows the panel, sets health
 * from the two tops' stats, and places the tops. Every frame while playing, Update moves both
 * tops, fills their energy, fires the enemy's skill by itself, resolves touches, keeps the tops
 * inside the arena and redraws the bars. When a health reaches 0, Update hides the panel and tells
 * resultControl whether the player won. Start hides the panel and connects the skill button, which
 * only acts during a battle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle. The own top follows the joystick and the enemy top chases it inside the round arena;
/// touching costs each top the other's attack less its own defense, and a full energy bar buys one
/// hit of a whole attack. The battle ends when a health reaches 0.
/// </summary>
public class GameControl : MonoBehaviour {
    /// <summary>
    /// Speeds are in points per second, e.g. 300 × 1/60 is 5 points per frame.
    /// </summary>
    private const float selfSpeed = 300f;
    private const float enemySpeed = 100f;
    private CanvasGroup canvasGroup;
    public ResultControl resultControl;
    public VirtualJoystickControl virtualJoystickControl;
    public Button skillButton;
    public Text selfNameText, enemyNameText;
    public Image selfGyroImage, enemyGyroImage;
    /// <summary>
    /// The tops seen from above, indexed like the collection.
    /// </summary>
    public List<Sprite> gyroSpritesList = new List<Sprite>();
    public BarControl selfHealthBarControl, enemyHealthBarControl;
    public BarControl selfEnergyBarControl, enemyEnergyBarControl;
    public RectTransform arenaRectT;
    private GyroBaseControl.Gyro selfGyro, enemyGyro;
    private int selfHealth, enemyHealth;
    private float selfEnergy, enemyEnergy;
    private bool isPlaying = false;

    void Start() {
        canvasGroup = GetComponent<CanvasGroup>();
        Close();
        skillButton.onClick.AddListener(() => {
            // The skill only fires with a full energy bar, and spends all of it.
            if(isPlaying && selfEnergy >= selfGyro.energy) {
                selfEnergy = 0;
                enemyHealth -= selfGyro.attack;
            }
        });
    }

    void Update() {
        if(!isPlaying) {
            return;
        }
        float deltaTime = Time.deltaTime;
        Vector2 selfPosition = selfGyroImage.transform.localPosition;
        Vector2 enemyPosition = enemyGyroImage.transform.localPosition;
        selfPosition = selfPosition + virtualJoystickControl.direction * selfSpeed * deltaTime;
        // The enemy heads straight for the own top's new position at a constant speed; when the
        // two centres coincide, the normalized vector is zero and the enemy stays put.
        enemyPosition = enemyPosition + (selfPosition - enemyPosition).normalized * enemySpeed * deltaTime;

        //能量
        selfEnergy = Mathf.Min(selfEnergy + selfGyro.addEnergyPerSec * deltaTime, selfGyro.energy);
        enemyEnergy = Mathf.Min(enemyEnergy + enemyGyro.addEnergyPerSec * deltaTime, enemyGyro.energy);
        // The enemy spends its energy bar the moment it fills, while the player has to press the
        // skill button.
        if(enemyEnergy >= enemyGyro.energy) {
            enemyEnergy = 0;
            selfHealth -= enemyGyro.attack;
        }

        //碰撞：双方互相扣血并弹开
        float gyroRadius = selfGyroImage.transform.rect.width / 2;
        if(Vector2.Distance(selfPosition, enemyPosition) < gyroRadius * 2) {
            // Damage is never less than 1, e.g. an attack of 10 against a defense of 12 still
            // costs 1.
            selfHealth -= Mathf.Max(enemyGyro.attack - selfGyro.defense, 1);
            enemyHealth -= Mathf.Max(selfGyro.attack - enemyGyro.defense, 1);
            Vector2 middle = (selfPosition + enemyPosition) / 2;
            Vector2 apart = (enemyPosition - selfPosition).normalized;
            // When the centres coincide, the tops are pushed apart along the vertical axis.
            if(apart.magnitude == 0) {
                apart = new Vector2(0, 1);
            }
            // Each top is set four radii from the midpoint, eight radii apart, e.g. 400 points
            // apart for a radius of 50, which puts them well clear of the next touch.
            selfPosition = middle - apart * gyroRadius * 4;
            enemyPosition = middle + apart * gyroRadius * 4;
            if(SettingControl.isVibrate) {
                Handheld.Vibrate();
            }
        }
        // The arena limit is applied after the push apart, so near the edge it can bring the tops
        // closer together again.
        selfGyroImage.transform.localPosition = KeepInArena(selfPosition, gyroRadius);
        enemyGyroImage.transform.localPosition = KeepInArena(enemyPosition, gyroRadius);
        ShowBars();

        // Both health checks come after all damage has been applied. If both reach 0 in the same
        // frame, the player wins, because enemyHealth <= 0 is what gets passed on.
        if(selfHealth <= 0 || enemyHealth <= 0) {
            isPlaying = false;
            Close();
            resultControl.Show(enemyHealth <= 0);
        }
    }
    private Vector2 KeepInArena(Vector2 position, float gyroRadius) {
        float maxDistance = arenaRectT.rect.width / 2 - gyroRadius;
        if(position.magnitude > maxDistance) {
            // The position is pulled toward the centre, e.g. with a limit of 250, (300, 400),
            // which is 500 from the centre, becomes (150, 200).
            position = position * (maxDistance / position.magnitude);
        }
        return position;
    }
    private void ShowBars() {
        // Health below 0 shows as an empty bar. Multiplying by 1f avoids integer division, e.g. 30
        // of 120 gives 0.25.
        selfHealthBarControl.ChangeValue(Mathf.Max(selfHealth, 0) * 1f / selfGyro.health);
        enemyHealthBarControl.ChangeValue(Mathf.Max(enemyHealth, 0) * 1f / enemyGyro.health);
        selfEnergyBarControl.ChangeValue(selfEnergy / selfGyro.energy);
        enemyEnergyBarControl.ChangeValue(enemyEnergy / enemyGyro.energy);
    }
    public void Init(LoginControl.Player player, GyroBaseControl.Gyro selfGyro, string enemyName, GyroBaseControl.Gyro enemyGyro, int enemyGyroIndex) {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        selfNameText.text = player.name;
        enemyNameText.text = enemyName;
        selfGyroImage.sprite = gyroSpritesList[player.playGyroIndex];
        enemyGyroImage.sprite = gyroSpritesList[enemyGyroIndex];
        this.selfGyro = selfGyro;
        this.enemyGyro = enemyGyro;
        selfHealth = selfGyro.health;
        enemyHealth = enemyGyro.health;
        selfEnergy = 0;
        enemyEnergy = 0;
        // The tops start facing each other across the arena.
        float startDistance = arenaRectT.rect.width / 4;
        selfGyroImage.transform.localPosition = new Vector2(0, -startDistance);
        enemyGyroImage.transform.localPosition = new Vector2(0, startDistance);
        ShowBars();
        // isPlaying is set last, so Update never runs with the previous battle's stats.
        isPlaying = true;
    }
    /// <summary>
    /// Setting alpha to 0 hides the panel, and turning off raycast blocking lets clicks pass
    /// through it.
    /// </summary>
    private void Close() {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }
}
