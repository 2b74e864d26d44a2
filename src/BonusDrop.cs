/*
 * Runs a bonus pickup that appears above the camera view, swings while it falls, and is destroyed
 * once it drops below y = -200. A tap stops the fall, flies it toward (256, 800) and opens the
 * BonusCleaner dialog. OnUnpacked fires only when that dialog exits with "POSITIVE".
 */
using UnityEngine;
using Tween;

#region Requaires

using System;

#endregion

public class BonusDrop : MonoBehaviour 
{
    #region Links

    public Transform Shadow;

    public TouchScript.Gestures.TapGesture Tap;

    #endregion

    #region Events

    public event EventHandler OnUnpacked;

    #endregion

    #region Variables

    private bool _tapped;

    private BaseTween _swingingTween;
    
    #endregion

    #region MonoBehaviour

    void Start() 
    {
        Tap.Tapped += Tap_Tapped;

        // X is random, kept 150 in from each side of the camera's pixel width, and Y is 300 above
        // its pixel height, so the drop starts out of view.
        transform.position = new Vector3(
            Help.Random.Next(150, Game.Instance.WorldCamera.pixelWidth - 150),
            Game.Instance.WorldCamera.pixelHeight + 300,
            -25);

        // Endless sine-eased swing: 2 seconds to -30 degrees on Z, then 2 seconds back to +30.
        _swingingTween = new RepeatForever(
            new Sequence(
                new EaseSinInOut(
                    new RotationTo(
                        new Vector3(0, 0, -30),
                        2,
                        RotationDirection.Short,
                        Space.World,
                        Axes.Z)),
                new EaseSinInOut(
                    new RotationTo(
                        new Vector3(0, 0, 30),
                        2,
                        RotationDirection.Short,
                        Space.World,
                        Axes.Z))));

        this.RunTween(_swingingTween);
    }
    
    void Update() 
    {
        // The shadow tracks 30 units below the drop every frame, including after a tap, when the
        // fall stops.
        Shadow.position = new Vector3(transform.position.x, transform.position.y - 30, Shadow.transform.position.z);

        if (_tapped)
            return;

        transform.Translate(0, -200 * Time.deltaTime, 0);

        // Example: falling at 200 units per second, a drop starting at y = 1100 passes -200 after
        // 6.5 seconds.
        if (transform.position.y < -200)
            Destroy(gameObject);
    }

    #endregion

    private void Tap_Tapped(object sender, EventArgs e)
    {
        // Repeated taps are ignored, so the dialog opens at most once per drop.
        if (_tapped)
            return;

        _tapped = true;

        Shadow.gameObject.layer = gameObject.layer = 9;

        // The swing is stopped so it does not fight the rotation to 15 degrees.
        if (_swingingTween != null)
            this.StopTween(_swingingTween);

        // Rotation and movement run together over 1.5 seconds with an exponential ease-out.
        this.RunTween(new EaseExponentialOut(
                new 
                    Union(
                        new RotationTo(0, 0, 15, 1.5f, RotationDirection.Short, Space.Self, Axes.Z), 
                        new PositionTo(256, 800, transform.position.z, 1.5f, Space.World, Axes.XY))));
        
        DialogManager.Instance.OpenDialog(
            new DialogIntention<AnimationInTransition, AnimationOutTransition>(
                Dialogs.BonusCleaner,
                this,
                (d, res) => {
                    if (res == "POSITIVE" && OnUnpacked != null)
                        OnUnpacked(this, EventArgs.Empty);
                }, "CANCELED",
                s => transform.SetParent(s.GetRootComponent<BonusCleanerDialog>().Back), postLoadHandler: null,
                sfx: SFX.BonusDropTapped));
    }

    private void Dlg_OnExit(Dialog d, string res)
    {
        if (res == "POSITIVE" && OnUnpacked != null)
            OnUnpacked(this, EventArgs.Empty);
    }

    private void CleanerDlg_OnSceneLoaded(UnityEngine.SceneManagement.Scene scene)
    {
        transform.SetParent(scene.GetRootComponent<BonusCleanerDialog>().Back);
    }
}
