/*
 * Holds per-match state that other scripts write during play (vehicle, map, mode, paint colour,
 * win and podium results, coin counts, timers and counters) and turns it into achievement checks.
 * Trigger volumes and one-off events call HitTrigger, which unlocks without any condition. End of
 * match, crate pickup and level-up call GameModeEnded, CollectedBonusCrate or LevelUp, which first
 * run AchievementManager.CheckAllProgress and then test named conditions through CheckTrigger.
 * Timers advance in FixedUpdate while their active flags are set. ResetTrackers needs to run
 * between matches, or counters and timers from the last match carry over.
 */
using UnityEngine;

public class AchievementTriggerManager : MonoBehaviour
{
    /// <summary>
    /// Other scripts reach the tracker only through this field, so a call made before Start has run
    /// dereferences null and throws.
    /// </summary>
    public static AchievementTriggerManager Instance;

    public Vehicles CurrentVehicle;
    public Maps CurrentMap;
    public Modes CurrentMode;

    /// <summary>
    /// Compared as an exact, case-sensitive string. In CheckTrigger, "White", "Red", "Gold" and
    /// "Silver" have meaning, and the default "Not Set" counts as not white for "Groovy Baby".
    /// </summary>
    public string CurrentColour = "Not Set";

    public bool ResultsScreen;
    public bool GameWon;
    public bool PodiumFinish;

    /// <summary>
    /// Per-match coin tallies by type. Each coin-mode achievement needs one type to be nonzero and
    /// the other two to be exactly zero.
    /// </summary>
    public int goldCoinsCollected;
    public int silverCoinsCollected;
    public int bronzeCoinsCollected;

    public bool SurvivorWin;

    /// <summary>
    /// Seconds accumulated in FixedUpdate while BusTimerActive is true and BusTimerFailed is false.
    /// Once the timer has failed it stops growing, and "Bomb On The Bus!" cannot pass until
    /// ResetTrackers clears the failure.
    /// </summary>
    public float BusTimer;
    public bool BusTimerActive;
    public bool BusTimerFailed;

    public bool BoostChain;

    public float TyreTimer;
    public bool TyreTimerActive;

    /// <summary>
    /// Must equal exactly 7 for "Are You Guys Even Trying?"; a count of 6 or 8 fails.
    /// </summary>
    public int ZombieTags;

    public int PlayerCount;

    public bool TookLastFlag;
    public bool ClutchFlagFinish;

    /// <summary>
    /// Both flags feed "Two Games In One", which needs the midpoint reached with no obstacle hit.
    /// ResetTrackers does not clear them.
    /// </summary>
    public bool MidPointLiteBikeTunnel;
    public bool HitObjectLiteBikeTunnel;

    private void Start()
    {
        Instance = this;

        // Defaults that stay in use until other scripts assign the current match; the RWDCar
        // default fails "This One Is Mine!".
        CurrentVehicle = Vehicles.RWDCar;
        CurrentMap = Maps.ClassicMap;
        CurrentMode = Modes.FreeRoam;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so both timers count
    /// simulated seconds at a steady rate whatever the frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        if (BusTimerActive && !BusTimerFailed)
        {
            BusTimer += Time.deltaTime;
        }

        if (TyreTimerActive)
        {
            TyreTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Each condition block is tested independently against the name, so a block fires only when
    /// its string matches exactly, including curly apostrophes as in "Where’s My Rider?". An
    /// unknown name does nothing, and each block that passes hands the name to
    /// AchievementManager.CheckAchievement.
    /// </summary>
    public void CheckTrigger(string achievementName)
    {
        if (achievementName == "Welcome To Stunt Car Arena" && CurrentMap == Maps.ClassicMap && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "The Power Of 64-bit" && CurrentMap == Maps.BlockFort && GameWon && CurrentMode == Modes.CoinMode)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Getting A Bit Cliché Now" && CurrentMap == Maps.ShoppingMall && GameWon && CurrentMode == Modes.InfectionMode)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        // Reads the saved preference for "On My First Whistle", so this condition passes only in a
        // Coliseum win after that key already holds "true".
        if (achievementName == "On My Second Whistle" && CurrentMap == Maps.Coliseum && GameWon && PlayerPrefs.GetString("Ach: On My First Whistle") == "true")
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "On My First Whistle" && CurrentMap == Maps.Coliseum && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Ground Control" && CurrentMap == Maps.Airport && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "On Home Turf" && CurrentMap == Maps.Airport)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "This One Is Mine!" && CurrentVehicle != Vehicles.RWDCar)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Groovy Baby" && CurrentColour != "White" && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Where’s My Rider?" && CurrentVehicle == Vehicles.Bike && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Do A Barrel Roll" && CurrentVehicle == Vehicles.MonoBike && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Winning In Luxury" && CurrentVehicle == Vehicles.Limo && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "It's Not The Size That Counts" && CurrentVehicle == Vehicles.Mini && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        // Example: a Mini in coin mode on the podium with gold 2, silver 0 and bronze 0 passes.
        // Any silver or bronze coin, or zero gold, fails.
        if (achievementName == "A Job In Italy" && CurrentMode == Modes.CoinMode && CurrentVehicle == Vehicles.Mini && PodiumFinish && bronzeCoinsCollected == 0 && silverCoinsCollected == 0 && goldCoinsCollected >= 1)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Aww He Wants To Go Off-Road" && CurrentVehicle == Vehicles.MonsterTruck && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Panzer Vor!" && CurrentVehicle == Vehicles.Tank && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Keep It Steady" && CurrentVehicle == Vehicles.ThreeWheeler && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Clarkson Style" && CurrentVehicle == Vehicles.ThreeWheeler)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Check Out The Rich Kid" && CurrentVehicle == Vehicles.Racer && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "All-American Muscle" && CurrentVehicle == Vehicles.MuscleCar && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "On Her Majesty's Secret Service" && CurrentVehicle == Vehicles.SportsCar && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Copy Blue Leader" && CurrentVehicle == Vehicles.LiteBike && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Needs More Flames" && CurrentVehicle == Vehicles.Hotrod && GameWon)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Which Way Is London?" && CurrentVehicle == Vehicles.Bus && GameWon && CurrentColour == "Red")
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "How Did They Miss This?" && CurrentVehicle == Vehicles.Bus && GameWon && SurvivorWin)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        // No win is required. A bus that kept its timer unbroken for 60 seconds or more passes;
        // for example, 61.2 seconds with BusTimerFailed false.
        if (achievementName == "Bomb On The Bus!" && CurrentVehicle == Vehicles.Bus && !BusTimerFailed && BusTimer >= 60)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Pretty Fly For A Stunt Guy")
        {
            if (CurrentColour == "Gold" || CurrentColour == "Silver")
            {
                AchievementManager.Instance.CheckAchievement(achievementName);
            }
        }

        // TyreTimer must reach 30 seconds in a won match; 29.9 seconds fails.
        if (achievementName == "Didn’t Need Them Anyway" && GameWon && TyreTimer >= 30)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Are You Guys Even Trying?" && ZombieTags == 7)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        // Needs at least 5 players and only bronze coins. Bronze 3, silver 0 and gold 0 with
        // PlayerCount 5 passes; the same coins with PlayerCount 4 fail.
        if (achievementName == "Penny Pincher" && CurrentMode == Modes.CoinMode && PodiumFinish && PlayerCount >= 5 && bronzeCoinsCollected >= 1 && silverCoinsCollected == 0 && goldCoinsCollected == 0)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Clutch Finish" && CurrentMode == Modes.FlagMode && ClutchFlagFinish && TookLastFlag)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }

        if (achievementName == "Two Games In One" && HitObjectLiteBikeTunnel == false && MidPointLiteBikeTunnel == true)
        {
            AchievementManager.Instance.CheckAchievement(achievementName);
        }
    }

    /// <summary>
    /// Unlocks by name with no condition check. The trigger volumes and the goal use this path.
    /// </summary>
    public void HitTrigger(string achievementName)
    {
        AchievementManager.Instance.CheckAchievement(achievementName);
    }

    /// <summary>
    /// CheckAllProgress runs first, then each end-of-match condition in list order. "On My Second
    /// Whistle" is tested before "On My First Whistle", so it reads the saved flag as it stood
    /// before this call's first-whistle check.
    /// </summary>
    public void GameModeEnded()
    {
        AchievementManager.Instance.CheckAllProgress();

        CheckTrigger("Welcome To Stunt Car Arena");
        CheckTrigger("The Power Of 64-bit");
        CheckTrigger("Getting A Bit Cliché Now");
        CheckTrigger("On My Second Whistle");
        CheckTrigger("On My First Whistle");
        CheckTrigger("Ground Control");
        CheckTrigger("Groovy Baby");
        CheckTrigger("Where’s My Rider?");
        CheckTrigger("Do A Barrel Roll");
        CheckTrigger("Winning In Luxury");
        CheckTrigger("It's Not The Size That Counts");
        CheckTrigger("A Job In Italy");
        CheckTrigger("Aww He Wants To Go Off-Road");
        CheckTrigger("Panzer Vor!");
        CheckTrigger("Keep It Steady");
        CheckTrigger("Check Out The Rich Kid");
        CheckTrigger("All-American Muscle");
        CheckTrigger("On Her Majesty's Secret Service");
        CheckTrigger("Copy Blue Leader");
        CheckTrigger("Needs More Flames");
        CheckTrigger("Which Way Is London?");
        CheckTrigger("How Did They Miss This?");
        CheckTrigger("Bomb On The Bus!");
        CheckTrigger("Pretty Fly For A Stunt Guy");
        CheckTrigger("Didn’t Need Them Anyway");
        CheckTrigger("Are You Guys Even Trying?");
        CheckTrigger("Penny Pincher");
        CheckTrigger("Clutch Finish");
    }

    /// <summary>
    /// A crate pickup tests only "On Home Turf", which passes on the Airport map with no win
    /// needed.
    /// </summary>
    public void CollectedBonusCrate()
    {
        AchievementManager.Instance.CheckAllProgress();

        CheckTrigger("On Home Turf");
    }

    public void LevelUp()
    {
        AchievementManager.Instance.CheckAllProgress();
    }

    /// <summary>
    /// Clears the timers, zombie tags, coin tallies and flag-mode flags. Vehicle, map, mode,
    /// colour, win, podium, survivor, player count and tunnel fields keep their values.
    /// </summary>
    public void ResetTrackers()
    {
        BusTimer = 0;
        BusTimerActive = false;
        BusTimerFailed = false;

        TyreTimer = 0;
        TyreTimerActive = false;

        ZombieTags = 0;

        goldCoinsCollected = 0;
        silverCoinsCollected = 0;
        bronzeCoinsCollected = 0;

        TookLastFlag = false;
        ClutchFlagFinish = false;
    }

    /// <summary>
    /// CheckTrigger compares against these map, mode and vehicle enums.
    /// </summary>
    public enum Maps
    {
        ClassicMap,
        BlockFort,
        ShoppingMall,
        Coliseum,
        Airport
    }

    public enum Modes
    {
        FreeRoam,
        CoinMode,
        InfectionMode,
        FlagMode
    }

    public enum Vehicles
    {
        RWDCar,
        Bike,
        MonoBike,
        Limo,
        Mini,
        MonsterTruck,
        Tank,
        ThreeWheeler,
        Racer,
        MuscleCar,
        SportsCar,
        LiteBike,
        Hotrod,
        Bus,
        PumpkinKart,
        Hoverboard
    }
}
