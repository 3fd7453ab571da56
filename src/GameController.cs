/*
 * Runs the game flow through one static instance: starting shows the stage panel and enables the
 * demo object, the pause key toggles music and time scale, and losing or clearing enemies switches
 * panels and hides the demo.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController inst;
    public Stage currentStage;

    public bool isPaused = false;

    public GameObject demo;

    public EnemyGenerator eg;

    void Awake()
    {
        // Set in Awake so other scripts can reach it early; a later instance would replace it.
        GameController.inst = this;
    }

    public void OnGameStart()
    {
        Sfx.inst.Play(Sfx.inst.onSelected);
        UiController.inst.ShowPanel(PanelType.Stage, () => { demo.SetActive(true); });
    }

    public void OnPauseKey()
    {
        if (isPaused)
            Resume();
        else
            Pause();
    }

    void Pause()
    {
        isPaused = true;
        Bgm.inst.aus.Pause();
        Sfx.inst.Play(Sfx.inst.onPause);
        // Zero freezes scaled time; Resume restores it to 1.
        Time.timeScale = 0;
    }

    void Resume()
    {
        isPaused = false;
        Sfx.inst.Play(Sfx.inst.onSelect);
        Bgm.inst.aus.UnPause();
        Time.timeScale = 1;
    }

    public void OnAllPlayerLose()
    {
        UiController.inst.ShowPanel(PanelType.GameOver, () =>
        {
            demo.SetActive(false);
            // Runs after the game-over panel opens, destroying every MadGear character.
            CharacterManager.inst.Foreach(Gang.MadGear, o => { Destroy(o.gameObject); });
        });
    }

    public void OnScreenEnemyClear()
    {
        // The game only ends once the generator's count reaches zero.
        if (eg.count > 0) return;
        UiController.inst.ShowPanel(PanelType.Thanks, () => { demo.SetActive(false); });
    }

    public void OnStageClear()
    {
    }

    public void OnReset()
    {
    }
}
