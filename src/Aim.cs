using UnityEngine;

/// <summary>
/// Handles aiming, firing from a limited ammo supply, and the teleport that damages enemies and
/// refills ammo.
/// </summary>
[RequireComponent(typeof(AnimController))]
public class Aim : MonoBehaviour
{
    // Crosshair position for rendering reasons
    [SerializeField]
    GameObject crosshair;
    [SerializeField]
    float crosshairDistance;

    [SerializeField]
    float footColliderMinWidth;
    [SerializeField]
    float footColliderMaxWidth;

    [SerializeField]
    float m_FireInterval;
    [SerializeField]
    float m_FastInterval;
    [SerializeField]
    float scaledInterval;
    float m_LastFired;
    Vector2 crosshairOffset;

    // Ammo system variables
    // Max ammo of 4 seems to be best
    [SerializeField]
    int m_MaxAmmo;
    int m_CurrentAmmo;
    [SerializeField]
    GameObject[] m_AmmoIcons;
    [SerializeField]
    GameObject[] m_SpentAmmo;

    // Teleport varibles
    [SerializeField]
    float m_TeleportDistance;
    Vector3 m_TeleportOrigin;
    Vector3 m_TeleportDir;
    [SerializeField]
    LayerMask m_EnemyLayers;
    [SerializeField]
    GameObject m_TeleportSprite;
    [SerializeField]
    GameObject m_TeleportBloodSpray;
    [SerializeField]
    GameObject m_TeleportPopup;

    // Teleport FX
    [SerializeField]
    AudioClip m_TeleportSFX;
    [SerializeField]
    float m_TeleportVolume;

    [SerializeField]
    AudioClip m_TeleportSquish;
    [SerializeField]
    float m_SquishVolume;

    [SerializeField]
    AudioClip m_TeleMultiBlip;
    [SerializeField]
    float m_MultiBlipVolume;

    // The player's equipped weapon
    [SerializeField]
    GameObject m_Weapon;
    Weapon m_WeaponScript;

    // Decides the direction the player is aiming in
    Vector2 rightStickDir;
    Vector2 aimDir;
    Vector2 doubleAimDir;
    // Gives an indication of how far into the direction the
    // analogue stick has been pushed
    float stickMagnitude;
    // Used for delaying the double shot
    float doubleShotTimer;
    // Decides whether to activate the double shot
    bool doubleShot;

    AnimController animCont;
    CapsuleCollider2D capCollider;

    PlayerHealth health;

    // Decides whether to use keyboard and mouse or a controller
    enum InputType
    {
        xbox,
        mouse
    }
    InputType m_CurrentInput = InputType.mouse;

    // Use this for initialization
    void Start ()
    {
        animCont = GetComponent<AnimController>();
        capCollider = GetComponent<CapsuleCollider2D>();
        m_WeaponScript = m_Weapon.GetComponent<Weapon>();
        health = GetComponent<PlayerHealth>();
        m_CurrentAmmo = m_MaxAmmo;
        scaledInterval = m_FireInterval;

        // The cursor starts locked and hidden. A click locks it again unless the game is over.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonDown(0) && !GameManager.instance.GameOverScript.IsGameOver)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        if(m_CurrentInput == InputType.mouse)
        {
            //If there's any movement on the sticks,
            //switch to joystick
            if (Input.GetButtonDown("JoystickSwitch") || new Vector2(Input.GetAxis("RHorizontal"), Input.GetAxis("RVertical")).magnitude > 0.5f)
            {
                m_CurrentInput = InputType.xbox;
            }
        }
        else
        {
            if(Input.GetButtonDown("MouseSwitch"))
            {
                m_CurrentInput = InputType.mouse;
            }
        }

        if(doubleShot)
        {
            // The queued second shot fires once, 0.075 s after doubleShotTimer.
            if(Time.time > doubleShotTimer + 0.075f)
            {
                doubleShot = false;
                m_WeaponScript.Fire(doubleAimDir, gameObject);
            }
        }

        // This runs before the death check, so full ammo keeps bullet tracking on even after
        // death.
        if(m_CurrentAmmo == m_MaxAmmo)
        {
            GameManager.instance.Achievements.SetBulletTracking(true);
        }

        // Once dead, aiming, firing and teleporting stop. Input switching and a queued second shot
        // still run above.
        if (health.Dead) return;

        // Check where the player wants to aim, will change direction
        // depending on the input mode
        switch (m_CurrentInput)
        {
            case InputType.xbox:
                rightStickDir = new Vector2(Input.GetAxis("RHorizontal"), Input.GetAxis("RVertical"));
                //Narrow the player's hit box when aiming,
                //making navigation easier
                stickMagnitude = rightStickDir.magnitude;
                if (rightStickDir != Vector2.zero)
                {
                    // Collider width follows the horizontal part of the aim. Aiming straight
                    // sideways gives the max width, straight up or down gives the min, and (0.6,
                    // 0.8) gives 60% of the way. Height stays 0.3.
                    Vector2 colliderSize = new Vector2(
                        Mathf.Lerp(footColliderMinWidth, footColliderMaxWidth, Mathf.Abs(rightStickDir.normalized.x)), 0.3f);
                    capCollider.size = colliderSize;
                }

                // Below half deflection the last aim is kept, so a released stick doesn't snap the
                // aim back.
                if (stickMagnitude > 0.5f)
                {
                    aimDir = rightStickDir;
                    animCont.SetRightStick(aimDir);
                }
                // The crosshair sits a fixed distance out along the aim. With no aim yet,
                // normalized is zero and the crosshair sits on the player.
                crosshairOffset = aimDir.normalized * crosshairDistance;
                crosshair.transform.position = transform.position + new Vector3(crosshairOffset.x, crosshairOffset.y, 0);
                break;

            case InputType.mouse:
                // The z of 10 is the depth in front of the camera used for the conversion.
                Vector3 mousePos = CameraFollow.instance.cameraComponent.ScreenToWorldPoint(new Vector3(
                    Input.mousePosition.x, Input.mousePosition.y, 10));
                crosshair.transform.position = mousePos;
                // Mouse aim is the unnormalized player-to-crosshair vector, with z dropped.
                rightStickDir = crosshair.transform.position - transform.position;

                if (rightStickDir != Vector2.zero)
                {
                    Vector2 colliderSize = new Vector2(
                        Mathf.Lerp(footColliderMinWidth, footColliderMaxWidth, Mathf.Abs(rightStickDir.normalized.x)), 0.3f);
                    capCollider.size = colliderSize;
                }

                aimDir = rightStickDir;
                animCont.SetRightStick(aimDir);
                break;

            default:
                break;
        }

        // Do show buster if you've got full ammo and the conditions
        // Are right
        if (Input.GetButtonDown("Fire1") &&
            m_CurrentAmmo == m_MaxAmmo && GameManager.instance.Achievements.BulletString)
        {
            // The fast interval is used only if fire is pressed at full ammo while BulletString
            // holds. It reverts when the button is released.
            scaledInterval = m_FastInterval;
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            scaledInterval = m_FireInterval;
        }

        // Shoot at the direction the player is aiming,
        // Also do the various effects
        if (Input.GetButton("Fire1") && m_CurrentAmmo > 0 && Time.time > m_LastFired + scaledInterval && Time.timeScale != 0f)
        {
            // No shot is fired while timeScale is 0. Ammo is decremented before the icons update,
            // so the spent shell index equals the new count: firing from 4 shows the shell at
            // index 3.
            m_CurrentAmmo--;
            UpdateAmmoIcons(true);
            m_LastFired = Time.time;
            if (m_CurrentAmmo == 0)
            {
                // The last round uses the extra Fire flag and twice the camera kickback.
                m_WeaponScript.Fire(aimDir, gameObject, true);
                // Show-Buster has a stronger kickback
                CameraTarget.instance.OnFire(m_WeaponScript.KickBackAmount * 2.0f);
            }
            else
            {
                m_WeaponScript.Fire(aimDir, gameObject);
                CameraTarget.instance.OnFire(m_WeaponScript.KickBackAmount);
            }

            // Shake strength is the kickback divided by 20, so a kickback of 4 gives 0.2.
            CameraFollow.instance.Shake(0.5f, m_WeaponScript.KickBackAmount / 20);
        }
        
        // Do the teleport blink in the movement direction
        // Refills ammo and damages the enemies passed through
        if (Input.GetButtonDown("Teleport"))
        {
            m_TeleportOrigin = transform.position;
            // Direction comes from the movement axes, not the aim. With no movement input,
            // normalized is zero and the player does not move.
            m_TeleportDir = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")).normalized * m_TeleportDistance;
            transform.position += m_TeleportDir;

            SFX.instance.PlayFX(m_TeleportSFX, m_TeleportVolume);

            #region CosmeticEffects
            // Blink trail effects, scaled by the player's achievements
            int blinkTrails = 5;
            // The enemy search reaches one unit past the blink distance, or three units with
            // TeleString.
            float enemiesTargetRange = m_TeleportDistance + 1;
            float trampleScale = 1;
            if (GameManager.instance.Achievements.TeleString)
            {
                blinkTrails = 7;
                enemiesTargetRange = m_TeleportDistance + 3;
            }
            if (GameManager.instance.Achievements.Trample)
            {
                // Trample also widens the enemy cast, whose radius is trampleScale / 2: 0.5
                // normally, 0.75 with Trample.
                trampleScale = 1.5f;
            }
            // Multiple blink trails for multiple Stomps
            for (int i = 0; i < blinkTrails; i++)
            {
                // Trails are spaced a quarter of the jump apart, at 0 to 1.0 of it for 5 trails
                // and 0 to 1.5 for 7, which reaches past the destination.
                GameObject teleBlink = Instantiate(m_TeleportSprite,
                    m_TeleportOrigin + m_TeleportDir * 0.25f * i, Quaternion.identity);
                teleBlink.transform.localScale = Vector3.one * trampleScale;
            }
            #endregion

            // Find all the enemies within the blink range
            RaycastHit2D[] enemies = Physics2D.CircleCastAll(m_TeleportOrigin, trampleScale / 2, m_TeleportDir,
                enemiesTargetRange, m_EnemyLayers);

            // Now kill them
            if (enemies.Length > 0)
            {
                // Any hit refills ammo fully. The icons update without spawning spent shells.
                m_CurrentAmmo = m_MaxAmmo;
                UpdateAmmoIcons(false);
                GameManager.instance.Achievements.AddTeleString(transform.position);
                GameManager.instance.Achievements.ResetBulletString(GameManager.instance.Player.transform.position, string.Empty);

                // Blood splatter at each enemy hit
                float bloodAngle = Mathf.Atan2(m_TeleportDir.y, m_TeleportDir.x) * Mathf.Rad2Deg;
                // Every hit object must carry EnemyHealth. The last argument grows with the hit
                // count, so 3 enemies give 45.
                foreach (RaycastHit2D enemy in enemies)
                {
                    enemy.transform.gameObject.GetComponent<EnemyHealth>().ChangeHealth(
                        -1, m_TeleportDir, 3, enemies.Length * 15);
                    // Rotating by angle - 90 turns the spray's local up axis to face along the
                    // teleport direction.
                    Instantiate(m_TeleportBloodSpray, enemy.transform.position, Quaternion.Euler(0, 0, bloodAngle-90));
                }

                // Blood splatter at the destination
                Instantiate(m_TeleportBloodSpray, transform.position, Quaternion.Euler(0, 0, bloodAngle - 90));
                SFX.instance.PlayFX(m_TeleportSquish, m_SquishVolume);

                // Pop that SCORE text, make it feel good
                if (enemies.Length > 1)
                {
                    // Runs only for two or more hits, so enemies[1] always exists.
                    GameObject teleTrampleText = Instantiate(m_TeleportPopup,
                        transform.position, Quaternion.identity);
                    teleTrampleText.GetComponent<ScorePopup>().Init(enemies.Length, "x");
                    SFX.instance.PlayFX(m_TeleMultiBlip, m_MultiBlipVolume);
                    GameManager.instance.Achievements.AddTrample(enemies[1].transform.position);
                }
            }

            // Whiffed it mate, 50 score docked
            else
            {
                // A teleport that hits nothing costs 50 score.
                GameManager.instance.ScoreScript.AddScore(-50,0,transform.position);
            }
        }
	}

    /// <summary>
    /// Refresh the display icons for ammo
    /// </summary>
    /// <param name="down">Whether a round was just spent</param>
    private void UpdateAmmoIcons(bool down)
    {
        // Icons below the current ammo count are shown and the rest are hidden.
        for (int i = 0; i < m_AmmoIcons.Length; i++)
        {
            if (i < m_CurrentAmmo)
            {
                m_AmmoIcons[i].SetActive(true);
            }
            else
            {
                m_AmmoIcons[i].SetActive(false);
            }
        }

        if (down)
        {
            // After a shot the index ranges from 0 to max - 1, so both arrays need at least
            // m_MaxAmmo entries.
            m_SpentAmmo[m_CurrentAmmo].transform.position = m_AmmoIcons[m_CurrentAmmo].transform.position;
            m_SpentAmmo[m_CurrentAmmo].transform.rotation = m_AmmoIcons[m_CurrentAmmo].transform.rotation;
            m_SpentAmmo[m_CurrentAmmo].SetActive(true);
        }
    }
}
