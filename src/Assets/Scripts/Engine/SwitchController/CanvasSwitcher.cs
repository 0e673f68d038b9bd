/*
 * Swaps the game scene UI for a full-screen canvas and back. SwitchOnCanvas hides the
 * SceneController object, shows the canvas, then calls the panel callback after a short frame
 * delay; SwitchOffCanvas reverses this.
 */
using UniRx;
using UnityEngine;
using System;
using Survival.Incendent;


public class CanvasSwitcher
{
    private static Camera _mainCamera;
    public static void SwitchOnCanvas(Canvas canvas, System.Action showPanel)
    {
        SwitchOn( canvas );
        // SampleFrame(3) with First fires once, about three frames later, after the canvas has
        // been active for a few updates.
        Observable.EveryUpdate().SampleFrame( 3 ).First().Subscribe( x =>
        {
            showPanel( );
        } );
    }
    public static void SwitchOnCanvas(Canvas canvas,Action<Incendent> showPanel,Incendent parameterIncendent)
    {
        SwitchOn(canvas);
        Observable.EveryUpdate().SampleFrame(3).First().Subscribe(x =>
        {
            showPanel(parameterIncendent);
        });
    }

    public static void SwitchOffCanvas(Canvas canvas)
    {
        canvas.gameObject.SetActive( false );
        SceneController.instance.gameObject.SetActive(true);
    }

    private static void SwitchOn(Canvas  canvas)
    {
        // Disabling SceneController also runs its OnDisable, which drops its EventUILoaded
        // listener until it is re-enabled.
        SceneController.instance.gameObject.SetActive(false);
        canvas.gameObject.SetActive( true );
    }

    public static void ControllerOff()
    {
    }
    public static void ControllerOn()
    {
    }
}
