// The main canvas's boosters (Area scenes): the auto-merge, attack and energy booster buttons, each with its bubble, its
// timer (progress and time left) and its lock, the fire and ice booster buttons with their ad badge, and the fire and
// ice effects. The booster buttons start hidden, as in the scene: UIManager.InitLevel shows them from their level.
using UnityEngine;
using UnityEngine.UI;

public static class Boosters
{
    public static void Build(MasterCanvasUIManager master)
    {
        UIManager ui = Object.FindObjectOfType<UIManager>();
        Transform main = master.mainView.transform;
        Booster(ui, master.autoMergeImage, "OnAutoMergeClicked", out master.autoMergeBubbleImage, out master.autoMergeTimerImage,
            out master.autoMergeTimerProgress, out master.autoMergeTimerText);
        Booster(ui, master.attack2xImage, "On2xAttackClicked", out master.attack2xBubbleImage, out master.attack2xTimerImage,
            out master.attack2xTimerProgress, out master.attack2xTimerText);
        Booster(ui, master.energy2xImage, "On2xEnergyClicked", out master.energy2xBubbleImage, out master.energy2xTimerImage,
            out master.energy2xTimerProgress, out master.energy2xTimerText);
        master.automerageLockImage = Button(ui, "AutoMergeLock", main, "OnAutoMergeLockButtonClicked").image;
        master.attack2xLockImage = Button(ui, "Attack2xLock", main, "OnAttack2xLockButtonClicked").image;
        master.energy2xLockImage = Button(ui, "Energy2xLock", main, "OnEnergy2xLockButtonClicked").image;

        master.boosterBox = Game.Make<Transform>("BoosterBox", main);
        master.btnFireBooster = Button(ui, "FireBoosterButton", master.boosterBox, "OnFireBoosterButtonClicked");
        master.fireBoosterAdImage = Game.Make<Image>("AdBadge", master.btnFireBooster.transform);
        master.btnIceBooster = Button(ui, "IceBoosterButton", master.boosterBox, "OnIceBoosterButtonClicked");
        master.iceBoosterAdImage = Game.Make<Image>("AdBadge", master.btnIceBooster.transform);
        ui.fireBoosterVFX = Game.Make<ParticleSystem>("FireBoosterVFX", ui.transform);
        ui.iceBoosterVFX = Game.Make<ParticleSystem>("IceBoosterVFX", ui.transform);
    }

    static void Booster(UIManager ui, Image booster, string onClick, out Image bubble, out Image timer, out Image progress, out RTLTMPro.RTLTextMeshPro time)
    {
        Button button = booster.gameObject.AddComponent<Button>();
        button.targetGraphic = booster;
        button.onClick.AddPersistentListener(ui, onClick);
        bubble = Game.Make<Image>("Bubble", booster.transform);
        timer = Game.Make<Image>("Timer", booster.transform);
        timer.gameObject.SetActive(false);
        progress = Game.Make<Image>("Progress", timer.transform);
        time = Game.Label(booster.name + "Time", timer.transform);
        booster.gameObject.SetActive(false);
    }

    static Button Button(UIManager ui, string name, Transform parent, string onClick)
    {
        Button button = Game.Make<Button>(name, parent);
        button.onClick.AddPersistentListener(ui, onClick);
        return button;
    }
}
