/*
 * Tracks on-screen buttons. Entering a button tints it and marks it held; leaving it removes the
 * hold and marks it released. LateUpdate clears the releases, so a release can be read only within
 * the frame in which it happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
    public PlayerInputKeys[] keyboardKeys;
    public PlayerInputKeys[] joystickKeys;

    public GameObject btns;
    public Image[] virtualBtns;

    List<Image> holdingBtns = new List<Image>();
    List<Image> releasingBtns = new List<Image>();

    void LateUpdate()
    {
        releasingBtns.Clear();
    }

    public void ToggleBtns(bool isShow)
    {
        btns.SetActive(isShow);
    }

    public void OnEnter(Image btn)
    {
        // Fades to blue over 0.1 seconds in unscaled time and leaves alpha unchanged.
        btn.CrossFadeColor(Color.blue, 0.1f, true, false);
        // This check keeps each button in the held list at most once.
        if (!OnHold(btn))
        {
            holdingBtns.Add(btn);
        }
    }

    public void OnExit(Image btn)
    {
        btn.CrossFadeColor(Color.white, 0.1f, true, false);
        if (OnHold(btn))
        {
            holdingBtns.Remove(btn);
        }
        if (!OnRelease(btn))
        {
            releasingBtns.Add(btn);
        }
    }

    public bool OnHold(Image btn)
    {
        return holdingBtns.Contains(btn);
    }

    /// <summary>
    /// The index overloads read virtualBtns, so the index must lie inside that array.
    /// </summary>
    public bool OnHold(int btn)
    {
        return holdingBtns.Contains(virtualBtns[btn]);
    }

    public bool OnRelease(Image btn)
    {
        return releasingBtns.Contains(btn);
    }

    public bool OnRelease(int btn)
    {
        return releasingBtns.Contains(virtualBtns[btn]);
    }
}
