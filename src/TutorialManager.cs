/*
 * Runs scripted tutorial prompts for specific levels. Each frame, Update picks a script by the
 * active level ID and the TutorialStage counter, reads game state from the flight, plane,
 * throttle, jeep-drop and level singletons, and calls ShowMessage or HideMessage. ShowMessage
 * starts the RunShowMessage coroutine, which marks the tutorial active at once, waits with short
 * timeouts for the box's earlier tweens and hide flags to clear, then fills the box and places a
 * focus widget (arrow, light circle, hand pointer or sprite animation) from ArrowTweenAnchorData.
 * HideMessage only starts RunHideMessage once a box is FullyShown; that coroutine reverses the
 * tweens, clears IsTutorialActive, asks for timescale 1 and, through OnNotificationRemoved,
 * advances TutorialStage and zeroes the message timer, which moves each script forward. Messages
 * can request a paused game, which Update reaches by easing Time.timeScale with unscaled time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one set of shared focus widgets and tweens, used by whichever message box shows a focus,
/// plus a list of message boxes addressed by index.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one other scripts reach.
    /// </summary>
    public static TutorialManager Instance;

    /// <summary>
    /// Step within the active level's script. It goes up by one in OnNotificationRemoved after each
    /// hide that sends its callback, and directly in a few stages that need no message or skip
    /// ahead. CancelActiveTutorial(true) sets it back to 0.
    /// </summary>
    private int TutorialStage;
    /// <summary>
    /// Set by OnNotificationStarted before the show coroutine first yields, so Update sees it on
    /// the same frame and does not request the same message again. It is cleared when a hide
    /// starts, before the fade-out ends.
    /// </summary>
    private bool IsTutorialActive;

    /// <summary>
    /// The tweens below are shared by every message box. RunShowMessage waits, with a timeout, for
    /// the one a new message needs to be disabled before reusing it.
    /// </summary>
    public TweenAlpha VerticalArrowTween;
    public TweenAlpha HorizontalArrowTween;
    /// <summary>
    /// LightCircleTween plays the highlight in and out. LightCirclePosTween moves it only when a
    /// message gives a TypeTo target.
    /// </summary>
    public TweenScale LightCircleTween;
    public TweenPosition LightCirclePosTween;
    /// <summary>
    /// HandPointerTween moves the hand between two anchored positions, and HandPointerFadeTween
    /// fades it. The two alternate in the loop run by FadeOutHandTween, FadeInHandTween and
    /// ReplayHandTween.
    /// </summary>
    public TweenPosition HandPointerTween;
    public TweenAlpha HandPointerFadeTween;
    /// <summary>
    /// Its frame rate comes from the message's TweenDuration, and its sprite name prefix comes from
    /// SpriteAnimPrefix.
    /// </summary>
    public UISpriteAnimation MultiFrameAnimation;
    public TweenAlpha MultiFrameFadeTween;

    /// <summary>
    /// SetWidgetAnchors overwrites the anchors of these widgets on every show that uses them, so
    /// editor values hold only until the first show.
    /// </summary>
    public UIWidget VerticalArrow;
    public UIWidget HorizontalArrow;
    public UIWidget LightCircle;
    public UIWidget HandPointer;
    public UIWidget MultiFrame;
    /// <summary>
    /// Each child carries a SetTweenBounceBounds and a UISprite. The bounce tween becomes the box's
    /// PosTween, and the sprite's flip comes from the anchor data.
    /// </summary>
    public UIWidget VerticalArrowChildWidget;
    public UIWidget HorizontalArrowChildWidget;
    /// <summary>
    /// Turned on when a message asks for DarkenBackground and turned off when box 0 finishes
    /// hiding. Tap-to-continue stages also turn it back on every frame while they wait.
    /// </summary>
    public UIWidget DarkBackground;

    /// <summary>
    /// While true, Update moves Time.timeScale toward ForcedTimescale each frame.
    /// </summary>
    private bool WantForcedTimescale;
    /// <summary>
    /// The value Update last wrote to Time.timeScale. Each step starts from this value, not from
    /// Time.timeScale, so a change to Time.timeScale made elsewhere is overwritten on the next
    /// eased frame.
    /// </summary>
    private float CurTimescale = 1f;
    /// <summary>
    /// 0 for a message shown with PauseWhileActive, otherwise 1. RunHideMessage sets it back to 1.
    /// </summary>
    private float ForcedTimescale = 1f;
    /// <summary>
    /// Scaled seconds since the last hide that sent its callback. Stage thresholds such as 0.5 or 3
    /// compare against it. Because it grows with Time.deltaTime, it stands still while the
    /// timescale is 0.
    /// </summary>
    private float TimeSinceLastTutorialMessage;
    /// <summary>
    /// Set when a hide starts. Once Update has eased the timescale back to ForcedTimescale, forced
    /// timescale is switched off.
    /// </summary>
    private bool UnforceNextTimescaleMatch;

    [Header("Auto populated in the editor via Update Arrow Tween Anchors")]
    public List<TweenAnchorData> ArrowTweenAnchorData = new List<TweenAnchorData>();

    /// <summary>
    /// MessageBoxID is an index into this list. The scripts use 0 and 1, and box 0 is the only one
    /// whose finished hide turns off the dark background.
    /// </summary>
    public List<MessageData> MessageDataList = new List<MessageData>();

    /// <summary>
    /// While true, Update returns at its first check. The message timer, timescale easing,
    /// auto-hide countdown and stage logic all stop until SetTutorialsPaused(false) or
    /// CancelActiveTutorial.
    /// </summary>
    public bool IsTutorialsPaused { get; private set; }
    /// <summary>
    /// Both analytics flags are set on the frame the time-progression or camera message is
    /// requested. Only CancelActiveTutorial clears them here.
    /// </summary>
    public bool AnalyticsSpecialTimeProgressionRecord { get; set; }
    public bool AnalyticsSpecialCameraRecord { get; set; }

    /// <summary>
    /// Both delegate fields hold only the most recently created callback. Each field is shared by
    /// every box, so each new assignment replaces the reference that later RemoveOnFinished calls
    /// use.
    /// </summary>
    private EventDelegate EndMessageDelegate;
    private EventDelegate EndTweenDelegate;

    /// <summary>
    /// Set by OnSkipTapped. Tap-to-continue stages hide box 0 once it is set, and
    /// OnNotificationRemoved and CancelActiveTutorial clear it.
    /// </summary>
    private bool HasSkipTapped;
    /// <summary>
    /// Set by stages that pick their message by control mode. While true, OnChangeControls cancels
    /// the current message without advancing the stage, so the same stage shows again in the form
    /// for the new mode.
    /// </summary>
    private bool ResetActiveIfControlsChanged;

    /// <summary>
    /// Set when level 1 reaches stage 12. On a later run of that level, stages 0 to 9 each advance
    /// one per frame without showing anything, and stages 10 and 11 run instead.
    /// CancelActiveTutorial and ResetTutorials leave it unchanged.
    /// </summary>
    private bool HasCompletedReverseTutorial;

    /// <summary>
    /// Timeout accumulator for the wait loops in RunShowMessage. Each loop adds unscaled time,
    /// forces its condition off once the limit is reached, and zeroes the value afterward. The one
    /// field is shared by any show coroutines running at the same time.
    /// </summary>
    private float RunShowWaitSkip;
    /// <summary>
    /// Timeout accumulator for RunHideMessage's wait on the box's main tween. The wait is forced to
    /// end at 3 unscaled seconds.
    /// </summary>
    private float OverrideTimeWait;

    /// <summary>
    /// Returns at once, and the message appears later, when RunShowMessage gets past its waits.
    /// AutoHideTime above 0 hides the box after that many unscaled seconds. Type anchors the focus
    /// widget, and TypeTo gives the end point for the light circle or hand. TweenDuration sets the
    /// move duration, or the sprite frame rate for MultiFrame. PauseWhileActive eases the game to a
    /// timescale of 0.
    /// </summary>
    public void ShowMessage(string Heading, string Description, int MessageBoxID, float AutoHideTime = 0f, TutorialTypes Type = TutorialTypes.None, FocusType SelectedFocusType = FocusType.None, TutorialTypes TypeTo = TutorialTypes.None, bool DarkenBackground = false, float TweenDuration = 0f, string SpriteAnimPrefix = "", bool PauseWhileActive = false)
    {
        // The coroutine belongs to this component, so in Unity it stops if this GameObject is
        // deactivated.
        StartCoroutine(RunShowMessage(Heading, Description, MessageBoxID, AutoHideTime, Type, SelectedFocusType, TypeTo, DarkenBackground, TweenDuration, SpriteAnimPrefix, PauseWhileActive));
    }

    private void Awake()
    {
        // Later instances replace earlier ones, with no check for duplicates.
        Instance = this;
    }

    private void Start()
    {
        // Hides any fully shown box with callbacks on, then puts the script at stage 0. The reset
        // comes last, so a hide callback that runs during the call still leaves the stage at 0.
        CancelActiveTutorial(true);
    }

    private void Update()
    {
        // Outside the in-game state, nothing here advances, including the auto-hide countdown.
        if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame || IsTutorialsPaused)
            return;

        // Scaled time is used so that delays between prompts stretch with slowed or paused
        // gameplay.
        TimeSinceLastTutorialMessage += Time.deltaTime;

        // Runs only while a message wants forced time and the target is not yet reached.
        if (WantForcedTimescale && ForcedTimescale != Time.timeScale)
        {
            // Changes the timescale by 0.5 per real second, so easing from 1 to 0 takes about 2
            // real seconds. At 60 fps each frame moves about 0.0083.
            float ScaleStep = Time.unscaledDeltaTime * .5f;
            // Each branch clamps at the target so the value never passes it. For example, from
            // 0.004 going down by 0.0083, it lands on exactly 0.
            if (ForcedTimescale > CurTimescale)
                CurTimescale = CurTimescale + ScaleStep >= ForcedTimescale ? ForcedTimescale : CurTimescale + ScaleStep;
            else
                CurTimescale = CurTimescale - ScaleStep <= ForcedTimescale ? ForcedTimescale : CurTimescale - ScaleStep;

            Time.timeScale = CurTimescale;

            // When a hide has asked for timescale 1 and it is reached, forcing stops and
            // FlightManager is told to update its double-speed timescale.
            if (UnforceNextTimescaleMatch && ForcedTimescale == CurTimescale)
            {
                WantForcedTimescale = false;
                UnforceNextTimescaleMatch = false;
                FlightManager.Instance.UpdateTimescaleDoubleSpeed();
            }
        }

        // Uses unscaled time so that a message that paused the game can still hide itself.
        // AutoHide is cleared after the first attempt, whether or not HideMessage started a hide.
        for (int i = 0; i < MessageDataList.Count; i++)
        {
            if(MessageDataList[i].AutoHide)
            {
                MessageDataList[i].CurHideTime += Time.unscaledDeltaTime;
                if(MessageDataList[i].CurHideTime >= MessageDataList[i].HideTime)
                {
                    HideMessage(i);
                    MessageDataList[i].AutoHide = false;
                }
            }
        }

        // Levels with no case get no tutorial. Most stages follow one pattern: show a message once
        // the timer passes a threshold and nothing is active, otherwise hide it when the player
        // meets a condition. The hide's callback then moves to the next stage. Stages with no hide
        // branch depend on AutoHideTime.
        switch(LevelManager.Instance.ActiveLevelID)
        {
            // Level 0 script, stages 0 to 13. After stage 13's message auto-hides, stage 14
            // matches no case and the script stops.
            case 0: 
                switch(TutorialStage)
                {
                    case 0:
                        // A threshold of 0 makes the prompt show on the first eligible frame. It
                        // uses box 0 with no auto-hide, darkens the background and waits for a
                        // tap.
                        if(TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Welcome to your first assignment![-]", "I'll be taking you through the flight basics, listen carefully and you'll be a pro in no time!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if(!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            // Highlights the engine button with the light circle and has no
                            // auto-hide, so it stays until the engine is started.
                            ShowMessage("[FF8800]Start the engine![-]", "Tap the engine button to start the engine.", 1, 0f, TutorialTypes.Light_EngineButton, FocusType.LightCircle);
                        }
                        else if (FlightManager.Instance.IsEngineStarted)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 2:
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            // The hand moves from the bottom to the top of the throttle over 2
                            // seconds and loops until the box is hidden.
                            ShowMessage("[FF8800]Increase throttle[-]", "Great! Now slide the plane throttle upwards to start moving.", 1, 0f, TutorialTypes.Hand_ThrottleBottom, FocusType.HandPointer, TutorialTypes.Hand_ThrottleTop, false, 2f);
                        }
                        else if(Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= 0.8f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 3:
                        // Marks this stage as control-dependent, so switching control modes
                        // re-shows the prompt in the matching form.
                        ResetActiveIfControlsChanged = true;
                        // Only the two modes below have cases. Any other mode shows nothing, and
                        // the stage waits.
                        switch (GameManager.Instance.ActiveControlMode)
                        {
                            case GameManager.ControlModes.Buttons:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    ShowMessage("[FF8800]Pull back the joystick![-]", "Keep the joystick pulled down until your plane lifts off the ground!", 1, 0f, TutorialTypes.Hand_JoystickCenter, FocusType.HandPointer, TutorialTypes.Hand_JoystickBottom, false, 2f);
                                }
                                else if (!FlightManager.Instance.IsOnGround)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                            case GameManager.ControlModes.Accelerometer:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    // MultiFrame with TweenDuration 0.5 plays the sprite animation
                                    // at ceil(1 / 0.5) = 2 frames per second, using sprites named
                                    // with the given prefix.
                                    ShowMessage("[FF8800]Tilt back your device![-]", "Keep your device tilted back until your plane lifts off the ground!", 1, 0f, TutorialTypes.Pos_Joystick, FocusType.MultiFrame, TutorialTypes.None, false, .5f, "tiltframe");
                                }
                                else if (!FlightManager.Instance.IsOnGround)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                        }
                        break;
                    case 4:
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            // Points the horizontal arrow at the altimeter. The prompt hides once
                            // FlightManager reports an altitude of 200 or more.
                            ShowMessage("[FF8800]Reach an altitude of 200FT[-]", "We're off the ground! Now bring the plane up to a safe altitude of 200FT", 1, 0f, TutorialTypes.Arrow_Altimeter, FocusType.HorizontalArrow);
                        }
                        else if(FlightManager.Instance.Altitude >= 200)
                        {
                            if(HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 5:
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            // Pauses the game while shown and auto-hides after 4 unscaled seconds.
                            // The hide then eases the timescale back to 1.
                            ShowMessage("[FF8800]Follow the minimap![-]", "Your minimap has a white arrow showing where to fly, follow it to reach our destination!", 1, 4f, TutorialTypes.Light_Minimap, FocusType.LightCircle, TutorialTypes.None, false, 0f, string.Empty, true);
                        }
                        break;
                    case 6:
                        // The 3-second delay is in scaled time, so it starts counting only as the
                        // game speeds back up after the paused minimap prompt.
                        if(TimeSinceLastTutorialMessage >= 3f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Camera angles![-]", "Tap this button to rotate between the different camera angles!", 1, 4f, TutorialTypes.Arrow_SwitchCameraButton, FocusType.HorizontalArrow);
                            // Set every frame this branch runs, which is only once, because the
                            // show sets IsTutorialActive at once.
                            AnalyticsSpecialCameraRecord = true;
                        }
                        break;
                    case 7:
                        if (TimeSinceLastTutorialMessage >= 2f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Want to speed up the flight?[-]", "Tap this button to toggle between fast and normal time progression!", 1, 4f, TutorialTypes.Arrow_TimeProgression, FocusType.HorizontalArrow);
                            AnalyticsSpecialTimeProgressionRecord = true;
                        }
                        break;
                    case 8:
                        // Shows only within 20000 of the destination. In the hide test, && binds
                        // before ||, so it reads as (timer at least 7 and altitude at most 1000)
                        // or distance at most 7000. For example, timer 8 and altitude 900 hides
                        // it, and so does distance 6500 at any altitude.
                        if(TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 20000f)
                        {
                            ShowMessage("[FF8800]Target altitude![-]", "We'll be landing shortly, make sure your [FF0000]altitude is below 1000FT[-]!", 1, 0f, TutorialTypes.Arrow_Altimeter, FocusType.HorizontalArrow);
                        }
                        else if(TimeSinceLastTutorialMessage >= 7f && FlightManager.Instance.Altitude <= 1000f || FlightManager.Instance.DistanceFromDest <= 7000f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 9:
                        // This 4-second auto-hide prompt waits until the plane is within 7000 of
                        // the destination.
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 7000f)
                        {
                            ShowMessage("[FF8800]Prepare for landing![-]", "You're almost at your destination, align your plane up with the runway lighting", 1, 4f);
                        }
                        break;
                    case 10:
                        // Shows the restore prompt only while double speed is on. If double speed
                        // was never on, the code below skips this stage on its first frame without
                        // any message.
                        if(FlightManager.Instance.IsDoubleSpeedActive)
                        {
                            if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                            {
                                ShowMessage("[FF8800]Restore time speed![-]", "Landing while flying with double time progression is pretty tough, you should switch back to x1 mode!", 1, 4f, TutorialTypes.Light_TimeProgression, FocusType.LightCircle);
                            }
                        }
                        else if (HideMessage(1))
                        {
                            return;
                        }
                        // Reached when no hide started, for example when box 1 is not shown, so
                        // the stage moves on without a callback.
                        if(!FlightManager.Instance.IsDoubleSpeedActive)
                        {
                            TutorialStage++;
                        }
                        break;
                    case 11:
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            // The hand moves from the throttle top to the bottom, the reverse of
                            // the take-off prompt.
                            ShowMessage("[FF8800]Reduce throttle![-]", "We need to slow down to land safely, lower the throttle to reduce our speed.", 1, 0f, TutorialTypes.Hand_ThrottleTop, FocusType.HandPointer, TutorialTypes.Hand_ThrottleBottom, false, 2f);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) <= 0.05f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 12:
                        // Control-dependent like stage 3, so a control change re-shows this prompt
                        // in the new form.
                        ResetActiveIfControlsChanged = true;
                        switch (GameManager.Instance.ActiveControlMode)
                        {
                            case GameManager.ControlModes.Buttons:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    // The hand moves from the joystick center to its top over 2
                                    // seconds.
                                    ShowMessage("[FF8800]Slowly reduce altitude![-]", "We need to land on the runway, however make sure not to reduce altitude too quick or we'll smash into the ground!", 1, 0f, TutorialTypes.Hand_JoystickCenter, FocusType.HandPointer, TutorialTypes.Hand_JoystickTop, false, 2f);
                                }
                                else if (FlightManager.Instance.Altitude <= 50)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                            case GameManager.ControlModes.Accelerometer:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    ShowMessage("[FF8800]Slowly reduce altitude![-]", "We need to land on the runway, however make sure not to reduce altitude too quick or we'll smash into the ground!", 1, 0f, TutorialTypes.Pos_Joystick, FocusType.MultiFrame, TutorialTypes.None, false, .5f, "tiltframe");
                                }
                                else if (FlightManager.Instance.Altitude <= 50)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                        }
                        break;
                    case 13:
                        if (TimeSinceLastTutorialMessage >= 3f && !IsTutorialActive)
                        {
                            // Last level 0 prompt. It auto-hides after 5 seconds, and the stage it
                            // moves to has no case.
                            ShowMessage("[FF8800]Stop on the runway!![-]", "Bring the plane to a stop on the runway to end the flight!", 1, 5f);
                        }
                        break;

                }
                break;

            // Level 1 script. HasCompletedReverseTutorial picks between the full reversing lesson
            // (stages 0 to 9) and a short restart (stages 10 and 11). Each skipped stage advances
            // by one and returns, so skipping takes one frame per stage.
            case 1: 
                switch(TutorialStage)
                {
                    case 0:
                        if(HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Further Training![-]", "Great job completing initial training, pilot! There's still a few more things to show you so let's get started!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);
                        }
                        else if (HasSkipTapped)
                        {
                            if (HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if(HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // Shows two boxes at once. Box 0 has no auto-hide and stays up through
                            // the next stages until stage 3 hides it. Box 1 carries the engine
                            // prompt. Both show coroutines run together and share the wait-timeout
                            // field.
                            ShowMessage("[FF8800]Taxi the plane up the runway![-]", "Let's reverse the plane, however first you need to taxi the plane forward so we have more space behind us!", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, false);
                            ShowMessage("[FF8800]Start the engine[-]", "Tap the engine start switch", 1, 0f, TutorialTypes.Arrow_EngineButton, FocusType.HorizontalArrow);
                        }
                        else if (FlightManager.Instance.IsEngineStarted || FlightManager.Instance.TimeOffGround >= 1f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 2:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // Pauses the game while the player sets the throttle.
                            ShowMessage("[FF8800]Raise throttle to middle[-]", "Slide the throttle up to the mid-way point! This will allow us to keep control of the plane on the ground.", 1, 0f, TutorialTypes.Hand_ThrottleBottom, FocusType.HandPointer, TutorialTypes.Hand_ThrottleTop, false, 0f, string.Empty, true);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= .5f || FlightManager.Instance.TimeOffGround >= 1f)
                        {
                            // On a started hide, a throttle target that reached 0.5 is snapped to
                            // exactly 0.5. The throttle is locked either way and stays locked
                            // through stage 3 until stage 4 unlocks it.
                            if (HideMessage(1))
                            {
                                if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= .5f)
                                {
                                    ThrottleStateHandler.Instance.SetThrottle(.5f, ThrottleStateHandler.ThrottleType.Middle);
                                }
                                ThrottleStateHandler.Instance.SetThrottleLocked(true);
                            }
                        }
                        break;
                    case 3:
                        if(HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        // With box 1 hidden, this waits 5 scaled seconds of taxiing, then hides
                        // the box 0 text shown at stage 1. That hide's callback moves to stage 4.
                        if (TimeSinceLastTutorialMessage >= 5f && !IsTutorialActive)
                        {
                            if (HideMessage(0))
                            {
                            }
                        }
                        break;
                    case 4:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // The throttle is unlocked before the prompt asks the player to move
                            // it.
                            ThrottleStateHandler.Instance.SetThrottleLocked(false);
                            ShowMessage("[FF8800]Reduce throttle[-]", "Great! Reduce your throttle again to stop the plane.", 1, 0f, TutorialTypes.Hand_ThrottleTop, FocusType.HandPointer, TutorialTypes.Hand_ThrottleBottom, false, 0f, string.Empty, true);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) <= .05f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 5:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // IsDrivingGearForward turning false below means the player has
                            // switched to reverse.
                            ShowMessage("[FF8800]Tap the reverse switch[-]", "This is the reverse switch, tap it to toggle between reverse and forward driving gear!", 1, 0f, TutorialTypes.Light_DrivingGearButton, FocusType.LightCircle, TutorialTypes.None, false, 0f, string.Empty, true);
                        }
                        else if (!FlightManager.Instance.IsDrivingGearForward)
                        {
                            if(HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 6:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Raise throttle to maximum[-]", "Slide the throttle up to maximum! Reverse the plane back to where we started!.", 1, 0f, TutorialTypes.Hand_ThrottleBottom, FocusType.HandPointer, TutorialTypes.Hand_ThrottleTop, false, 0f, string.Empty, true);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= .8f)
                        {
                            // Once the reverse throttle reaches 0.8, it is set to 1 and locked
                            // while the plane reverses. Stage 7 unlocks it after 4.5 seconds.
                            if (HideMessage(1))
                            {
                                ThrottleStateHandler.Instance.SetThrottle(1f, ThrottleStateHandler.ThrottleType.Middle);
                                ThrottleStateHandler.Instance.SetThrottleLocked(true);
                            }
                        }
                        break;
                    case 7:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        // The 4.5 seconds are scaled time since the previous hide, which is how
                        // long the plane reverses at full throttle.
                        if (TimeSinceLastTutorialMessage >= 4.5f && !IsTutorialActive)
                        {
                            ThrottleStateHandler.Instance.SetThrottleLocked(false);
                            ShowMessage("[FF8800]Reduce throttle[-]", "Reverse when missing runways after landing or if you need to move your plane before take-off!", 1, 0f, TutorialTypes.Hand_ThrottleTop, FocusType.HandPointer, TutorialTypes.Hand_ThrottleBottom, false, 0f, string.Empty, true);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) <= .05f)
                        {
                            // Snaps the throttle value to 0 once the target is near zero and the
                            // hide has started.
                            if (HideMessage(1))
                            {
                                ThrottleStateHandler.Instance.SetThrottle(0f, ThrottleStateHandler.ThrottleType.Middle);
                            }
                        }
                        break;
                    case 8:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Switch back to forward driving gear[-]", "You've learnt the basics of reversing, switch back to forward gear then take off!", 1, 0f, TutorialTypes.Light_DrivingGearButton, FocusType.LightCircle, TutorialTypes.None, false, 0f, string.Empty, true);
                        }
                        else if (FlightManager.Instance.IsDrivingGearForward)
                        {
                            if(HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 9:
                        if (HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Take off from the runway![-]", "Increase your throttle to maximum!", 1, 0f, TutorialTypes.Hand_ThrottleBottom, FocusType.HandPointer, TutorialTypes.Hand_ThrottleTop, false, 0f, string.Empty, true);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= .8f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 10:
                        // Stages 10 and 11 run only on a repeat of this level. On a first run,
                        // stage 9 has already covered the take-off throttle.
                        if(!HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= 2f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Start the engine[-]", "Tap the engine start switch", 1, 0f, TutorialTypes.Arrow_EngineButton, FocusType.HorizontalArrow);
                        }
                        else if (FlightManager.Instance.IsEngineStarted)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 11:
                        if (!HasCompletedReverseTutorial)
                        {
                            TutorialStage++;
                            return;
                        }

                        if (TimeSinceLastTutorialMessage >= 2f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Take off from the runway![-]", "Increase your throttle to maximum!", 1, 0f, TutorialTypes.Hand_ThrottleBottom, FocusType.HandPointer, TutorialTypes.Hand_ThrottleTop, false);
                        }
                        else if (Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) >= .8f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 12:
                        // Set every frame this stage runs, so from here on, any later run of level
                        // 1 uses the short path.
                        HasCompletedReverseTutorial = true;
                        ResetActiveIfControlsChanged = true;
                        switch (GameManager.Instance.ActiveControlMode)
                        {
                            case GameManager.ControlModes.Buttons:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    ShowMessage("[FF8800]Pull back the joystick![-]", "Keep the joystick pulled down until your plane lifts off the ground!", 1, 0f, TutorialTypes.Hand_JoystickCenter, FocusType.HandPointer, TutorialTypes.Hand_JoystickBottom, false, 2f);
                                }
                                else if (!FlightManager.Instance.IsOnGround)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                            case GameManager.ControlModes.Accelerometer:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    ShowMessage("[FF8800]Tilt back your device![-]", "Keep your device tilted back until your plane lifts off the ground!", 1, 0f, TutorialTypes.Pos_Joystick, FocusType.MultiFrame, TutorialTypes.None, false, .5f, "tiltframe");
                                }
                                else if (!FlightManager.Instance.IsOnGround)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                        }
                        break;
                    case 13:
                        if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // Uses the vertical arrow on the minimap and auto-hides after 4
                            // seconds.
                            ShowMessage("[FF8800]Follow your GPS![-]", "Follow your GPS to your destination and land safely at the airport!", 1, 4f, TutorialTypes.Arrow_Minimap, FocusType.VerticalArrow, TutorialTypes.None);
                        }
                        break;
                    case 14:
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 20000f)
                        {
                            ShowMessage("[FF8800]Target altitude![-]", "We'll be landing shortly, make sure your [FF0000]altitude is below 1000FT[-]!", 1, 0f, TutorialTypes.Arrow_Altimeter, FocusType.HorizontalArrow);
                        }
                        else if (TimeSinceLastTutorialMessage >= 7f && FlightManager.Instance.Altitude <= 1000f || FlightManager.Instance.DistanceFromDest <= 7000f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 15:
                        // Shows a little earlier than in level 0, at 9000 from the destination.
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 9000f)
                        {
                            ShowMessage("[FF8800]Prepare for landing![-]", "You're almost at your destination and should be able to see the landing lights, align your plane with the lights to make landing easier!", 1, 4f);
                        }
                        break;
                    case 16:
                        // Unlike level 0, this stage never advances directly while its message is
                        // shown. It waits for the hide below or for the 4-second auto-hide.
                        if (FlightManager.Instance.IsDoubleSpeedActive)
                        {
                            if (TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                            {
                                ShowMessage("[FF8800]Restore time speed![-]", "Landing while flying with double time progression is pretty tough, consider setting time back to normal speed!", 1, 4f, TutorialTypes.Light_TimeProgression, FocusType.LightCircle, TutorialTypes.None, false, 0f, string.Empty, true);
                            }
                        }
                        else if (!IsTutorialActive)
                        {
                            // Time already runs at normal speed, so there is nothing to restore
                            TutorialStage++;
                        }
                        else if (HideMessage(1))
                        {
                        }
                        break;
                    case 17:
                        if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            // Hides at an absolute throttle target of 0.3 or less, a looser limit
                            // than in level 0.
                            ShowMessage("[FF8800]Reduce throttle![-]", "Reduce throttle now to land safely!", 1, 0f, TutorialTypes.Hand_ThrottleTop, FocusType.HandPointer, TutorialTypes.Hand_ThrottleBottom, false, 2f, string.Empty, true);
                        }
                        else if(Mathf.Abs(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].EngineTarget) <= .3f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 18:
                        ResetActiveIfControlsChanged = true;
                        switch (GameManager.Instance.ActiveControlMode)
                        {
                            case GameManager.ControlModes.Buttons:
                                if(TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    // Auto-hides after 6 seconds or hides earlier at an altitude
                                    // of 250 or less.
                                    ShowMessage("[FF8800]Slowly reduce altitude![-]", "[FF0000]Slowly[-] reduce altitude to land on the runway without crashing into the ground!", 1, 6f, TutorialTypes.Hand_JoystickCenter, FocusType.HandPointer, TutorialTypes.Hand_JoystickTop, false, 2f);
                                }
                                else if(FlightManager.Instance.Altitude <= 250f)
                                {
                                    if(HideMessage(1))
                                    {
                                    }
                                }
                                break;
                            case GameManager.ControlModes.Accelerometer:
                                if (TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                                {
                                    ShowMessage("[FF8800]Slowly reduce altitude![-]", "[FF0000]Slowly[-] reduce altitude to land on the runway without crashing into the ground!", 1, 6f, TutorialTypes.Pos_Joystick, FocusType.MultiFrame, TutorialTypes.None, false, .5f, "tiltframe");
                                }
                                else if (FlightManager.Instance.Altitude <= 250f)
                                {
                                    if (HideMessage(1))
                                    {
                                    }
                                }
                                break;
                        }
                        break;
                    case 19:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // Uses box 0 with an 8-second auto-hide. The hide callback still
                            // advances the stage, as it does for box 1.
                            ShowMessage("[FF8800]Falling out of the sky?[-]", "Don't let your speed get too low if you're far from the runway! Keep it in the green zone or you'll start losing altitude fast!", 0, 8f, TutorialTypes.Arrow_Speedometer, FocusType.HorizontalArrow);
                        }
                        break;
                    case 20:
                        if(TimeSinceLastTutorialMessage >= 3f && !IsTutorialActive)
                        {
                            // Final level 1 prompt. Stage 21 has no case.
                            ShowMessage("[FF8800]Stop on the runway![-]", "Bring the plane to a stop on the runway to end the flight!", 1, 5f);
                        }
                        break;
                }
                break;

            // Level 2 has only the tap-to-continue intro.
            case 2: 
                switch(TutorialStage)
                {
                    case 0:
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Flying Solo[-]", "Pilot, for this flight you'll be flying solo! Show us what you've learnt! Good luck.", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                }
                break;

            // Level 3 script: an airdrop to a second goal, then a return to the landing goal at
            // stage 12.
            case 3:
                switch(TutorialStage)
                {
                    case 0:
                        if(TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            // These run in the same frame as the show request, and only once,
                            // because the show sets IsTutorialActive at once. They hide the
                            // landing goal object and retarget the flight to GoalPositions[1].
                            MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.LandingZone);
                            LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].parent.gameObject.SetActive(false);
                            FlightManager.Instance.CurrentTargetDestination = LevelManager.Instance.CurLevelDataHandler.GoalPositions[1].position;

                            ShowMessage("[FF8800]Gold Mission![-]", "This is a special mission, completing it will unlock the next tier of challenges!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);

                            // Both flare batches are refreshed after the goal objects' active
                            // states change.
                            LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
                            LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if(TimeSinceLastTutorialMessage >= .2f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Airdrop[-]", "Your task is to airdrop some supplies to the nearby Military HQ!", 1, 5f);
                        }
                        break;
                    case 2:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]More details in the air![-]", "Take off as usual and you'll be given more details in the air![-]", 1, 5f);
                        }
                        break;
                    case 3:
                        // Waits until the plane has been airborne for 5 seconds, then adds a green
                        // waypoint marker at the airdrop goal before pausing the game for the
                        // prompt.
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive && FlightManager.Instance.TimeOffGround >= 5f)
                        {
                            MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, LevelManager.Instance.CurLevelDataHandler.GoalPositions[1].position, new Vector3(1.75f, 1.75f, 1.75f), Color.green, true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Waypoint, MinimapManager.MarkerSprites.DefaultOffScreen);
                            ShowMessage("[FF8800]Follow your GPS![-]", "We've just marked your GPS with a green marker to show the Military HQ!", 1, 6f, TutorialTypes.Light_Minimap, FocusType.LightCircle, TutorialTypes.None, false, 0f, string.Empty, true);
                        }
                        break;
                    case 4:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // A tap-to-continue prompt on box 0 that also pauses the game until
                            // the tap hides it.
                            ShowMessage("[FF8800]Advanced throttle control![-]", "Planes with multiple engines can have their left and right engines controlled separately; useful for quickly turning the plane!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true, 0f, string.Empty, true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 5:
                        if(TimeSinceLastTutorialMessage >= .25f && !IsTutorialActive)
                        {
                            // IsThrottleJoint turning false means the player has split the
                            // throttle.
                            ShowMessage("[FF8800]Lower the right throttle![-]", "Split the throttle by dragging it by its edge!", 1, 0f, TutorialTypes.Hand_ThrottleRightTop, FocusType.HandPointer, TutorialTypes.Hand_ThrottleRightMid, false, 0f, string.Empty, true);
                        }
                        else if(!ThrottleStateHandler.Instance.IsThrottleJoint)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 6: 
                        if(TimeSinceLastTutorialMessage >= 1f && !IsTutorialActive)
                        {
                            // The hand moves back from the right throttle's middle to its top to
                            // show the merge.
                            ShowMessage("[FF8800]Re-merge the throttles together![-]", "Drag a throttle lever to the same level as the other and they'll automatically merge!", 1, 0f, TutorialTypes.Hand_ThrottleRightMid, FocusType.HandPointer, TutorialTypes.Hand_ThrottleRightTop, false, 0f, string.Empty, true);
                        }
                        else if(ThrottleStateHandler.Instance.IsThrottleJoint)
                        {
                            if(HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 7:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Careful not to roll![-]", "Splitting your throttle will help with turning but careful not to lose control of your plane during the rolls!", 1, 6f);
                        }
                        break;
                    case 8:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Get closer![-]", "We'll give you more information about your mission as you get closer! (Follow the green arrow on your GPS)", 1, 5f);
                        }
                        break;
                    case 9:
                        // A 6-second prompt once within 7000 of the current target, which is the
                        // airdrop goal at this point.
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 7000f)
                        {
                            ShowMessage("[FF8800]Look for the flare![-]", "The dropzone can be easily spotted from the flare, look for the smoke to help you spot the drop zone!", 1, 6f);
                        }
                        break;
                    case 10:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 1500f)
                        {
                            // Shows within 1500 of the drop zone, and the prompt stays until a
                            // drop starts.
                            ShowMessage("[FF8800]Get ready to release the cargo![-]", "You're about to fly over the drop zone! Tap the hatch release switch when above the drop zone to release the cargo!", 1, 0f, TutorialTypes.Arrow_SpecialButton, FocusType.HorizontalArrow);
                        }
                        else if(JeepDropManager.Instance.IsJeepDropping)
                        {
                            if(HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 11:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            // Has no auto-hide, so it stays up until the drop finishes.
                            ShowMessage("[FF8800]Cargo dropped![-]", "Wait for the cargo to land then we'll give you a landing destination.", 1);
                        }
                        else if(!JeepDropManager.Instance.IsJeepDropping)
                        {
                            if(HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 12:
                        // Runs once, in the first frame with no drop under way and no active
                        // message. It restores the landing goal, retargets the flight, advances
                        // the level's stage, swaps the waypoint marker for a landing-zone marker
                        // and shows a paused prompt.
                        if(!JeepDropManager.Instance.IsJeepDropping && !IsTutorialActive)
                        {
                            LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].parent.gameObject.SetActive(true);
                            FlightManager.Instance.CurrentTargetDestination = LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].position;
                            LevelManager.Instance.ActiveLevelStage++;
                            MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Waypoint);
                            MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].position, new Vector3(1.75f, 1.75f, 1.75f), new Color(1f, 1f, 1f, .9f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
                            ShowMessage("[FF8800]Supplies delivered![-]", "Follow the white arrow on your GPS back to the airport for landing!", 1, 3f, TutorialTypes.Light_Minimap, FocusType.LightCircle, TutorialTypes.None, false, 0f, string.Empty, true);
                            LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
                            LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
                        }
                        break;
                }
                break;

            // Level 7 script: hides the first destination airport object, then shows two timed
            // prompts.
            case 7:
                switch(TutorialStage)
                {
                    case 0:
                        if(TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.LandingZone);
                            LevelManager.Instance.Levels[LevelManager.Instance.ActiveLevelID].DestinationAirport[0].Obj.SetActive(false);
                            ShowMessage("[FF8800]Fire![-]", "Pilot this is an emergency! Several fires have broke out throughout the city and you're our only available pilot!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);

                            LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
                            LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if(TimeSinceLastTutorialMessage >= .2f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Spraying water[-]", "You can toggle the planes water hose by tapping this button!", 1, 5f, TutorialTypes.Arrow_SpecialButton, FocusType.HorizontalArrow);
                        }
                        break;
                    case 2:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Refilling![-]", "If you run out of water you'll need to fly over to the ocean to refill![-]", 1, 5f);
                        }
                        break;
                }
                break;

            // Levels 11 and 39 share one looping script. Stage 4 sends it back to stage 1, so
            // stages 1 to 3 repeat for every flight.
            case 11:
            case 39:
                switch(TutorialStage)
                {
                    case 0:
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Unlimited flights?![-]", "Pilot you've got to move fast! Transport passengers between airports, each successful flight will reward extra time and money." + "\n" + "[FF0000]Complete 3 flights to unlock the next set of missions!" + "\n" + "Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        // Shown only once the plane is in a landing zone and not crashed.
                        if(TimeSinceLastTutorialMessage >= 3f && !IsTutorialActive && FlightManager.Instance.IsInLandingZone && !FlightManager.Instance.IsCrashed)
                        {
                            ShowMessage("[FF8800]Stop on the runway![-]", "Stop the plane on the runway to unload the passengers.", 1, 6f);
                        }
                        else if (FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed <= 1f)
                        {
                            if (HideMessage(1))
                            {
                            }
                        }
                        break;
                    case 2:
                        // A zero threshold shows this right after the stop prompt's hide, provided
                        // the plane is still stopped and not crashed.
                        if(TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive && FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed <= 1f && !FlightManager.Instance.IsCrashed)
                        {
                            ShowMessage("[FF8800]Success![-]", "Your next destination is now displayed on your GPS!", 1, 3f);
                        }
                        break;
                    case 3:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Runway clearance?[-]", "Reverse your plane into a better position so you have enough runway for take-off!", 1, 6f);
                        }
                        break;
                    case 4: 
                        // Loops back for the next flight with no message. The timer is not reset
                        // here, so stage 1's 3-second wait counts from the stage 3 hide.
                        TutorialStage = 1;
                        break;
                }
                break;

            // Level 15 script: fly to a pickup goal marked in green, stop near it, then return to
            // the landing goal.
            case 15:
                switch(TutorialStage)
                {
                    case 0:
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            // Same one-frame setup as level 3, plus a waypoint marker at the
                            // pickup goal.
                            MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.LandingZone);
                            LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].parent.gameObject.SetActive(false);
                            FlightManager.Instance.CurrentTargetDestination = LevelManager.Instance.CurLevelDataHandler.GoalPositions[1].position;

                            MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.Waypoint, LevelManager.Instance.CurLevelDataHandler.GoalPositions[1].position, new Vector3(1.75f, 1.75f, 1.75f), Color.green, true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.Waypoint, MinimapManager.MarkerSprites.DefaultOffScreen);

                            ShowMessage("[FF8800]SeaPlane pickup![-]", "Someone has set off a flare out at sea, go check what has happened and bring back any passengers!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);

                            LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
                            LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if (TimeSinceLastTutorialMessage >= .2f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Water Landing[-]", "Sea Planes can safely land on water. Make sure to decrease speed and gently lower altitude or you'll crash!", 1, 5f);
                        }
                        break;
                    case 2:
                        if(TimeSinceLastTutorialMessage >= .5f && !IsTutorialActive && FlightManager.Instance.DistanceFromDest <= 1000f)
                        {
                            ShowMessage("[FF8800]Stop near the boat[-]", "Stop the plane near the boat to pickup the passenger!", 1);
                        }
                        else if(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed <= 1f && FlightManager.Instance.DistanceFromDest <= 100f)
                        {
                            // On a started hide, the GoalPositions[2] object is deactivated and
                            // the level stage advances once.
                            if (HideMessage(1))
                            {
                                LevelManager.Instance.CurLevelDataHandler.GoalPositions[2].gameObject.SetActive(false);
                                LevelManager.Instance.ActiveLevelStage++;
                            }
                        }
                        break;
                    case 3: 
                        // There is no IsTutorialActive check here, so the stage moves on as the
                        // message shows. The message has no auto-hide and stays up.
                        if(TimeSinceLastTutorialMessage >= .5f)
                        {
                            TutorialStage++;
                            // Mirrors the level 3 return: the landing goal comes back and becomes
                            // the flight target again.
                            LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].parent.gameObject.SetActive(true);
                            FlightManager.Instance.CurrentTargetDestination = LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].position;
                            MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Waypoint);
                            MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.LandingZone, LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].position, new Vector3(1.75f, 1.75f, 1.75f), new Color(1f, 1f, 1f, .9f), true, false, true, MinimapManager.MarkerStates.Hidden, MinimapManager.MarkerSprites.LandingZone, MinimapManager.MarkerSprites.DefaultOffScreen);
                            // Second level-stage advance for this level, following the one at the
                            // pickup.
                            LevelManager.Instance.ActiveLevelStage++;
                            ShowMessage("[FF8800]Passenger rescued![-]", "Take the passenger back to land, follow your GPS!", 1);
                            LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
                            LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
                        }
                        break;
                }
                break;

            // Level 19 has only its tap-to-continue intro.
            case 19:
                switch(TutorialStage)
                {
                    case 0: 
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            ShowMessage("[FF8800]Pilot wake up![-]", "We've just hit something and you fell unconscious! One of the plane engines is damaged so we need to land this plane fast!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                }
                break;

            case 23:
                switch(TutorialStage)
                {
                    case 0:
                        if (TimeSinceLastTutorialMessage >= 0f && !IsTutorialActive)
                        {
                            // Hides the landing goal but leaves the flight target unchanged,
                            // unlike levels 3 and 15.
                            MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.LandingZone);
                            LevelManager.Instance.CurLevelDataHandler.GoalPositions[0].parent.gameObject.SetActive(false);

                            ShowMessage("[FF8800]Waypoints![-]", "Fly through all the waypoints then land at the end airport to complete this mission!" + "\n" + "[FF0000]Tap to continue![-]", 0, 0f, TutorialTypes.None, FocusType.None, TutorialTypes.None, true);

                            LevelManager.Instance.PrimaryProFlaresBatch.ForceRefresh(true);
                            LevelManager.Instance.MinimapProFlaresBatch.ForceRefresh(true);
                        }
                        else if (HasSkipTapped)
                        {
                            if(HideMessage(0))
                            {
                            }
                        }
                        else if (!DarkBackground.cachedGameObject.activeSelf)
                        {
                            DarkBackground.cachedGameObject.SetActive(true);
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Runs in stages: mark the tutorial active, wait for the box and the chosen focus widget to be
    /// free, apply the timescale request, fill and fade in the box, position and play the focus
    /// widget, and finally set FullyShown. Every wait forces its condition off after a timeout.
    /// Alone, the worst case is about 6.25 unscaled seconds plus one frame per loop: 1 s for the
    /// box tween, 0.5 s each for the other loops, and 0.75 s for a light-circle focus.
    /// </summary>
    private IEnumerator RunShowMessage(string Heading, string Description, int MessageBoxID, float AutoHideTime = 0f, TutorialTypes Type = TutorialTypes.None, FocusType SelectedFocusType = FocusType.None, TutorialTypes TypeTo = TutorialTypes.None, bool DarkenBackground = false, float TweenDuration = 0f, string SpriteAnimPrefix = "", bool PauseWhileActive = false)
    {
        // Runs before the first yield, so Update sees the tutorial as active on the same frame and
        // does not request the same message again.
        OnNotificationStarted(MessageBoxID);
        MessageData MessageBox = MessageDataList[MessageBoxID];
        // Waits for the box's fade from a previous show or hide to end, forcing it off after 1
        // second.
        while (MessageBox.Tween.enabled)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= 1f)
            {
                MessageBox.Tween.enabled = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        // FocusTween and PosTween still hold the previous message's tweens here, so these loops
        // wait for that message's widgets, not the new one's.
        if (MessageBox.FocusTween != null)
        {
            while (MessageBox.FocusTween.enabled)
            {
                RunShowWaitSkip += Time.unscaledDeltaTime;
                if (RunShowWaitSkip >= .5f)
                {
                    MessageBox.FocusTween.enabled = false;
                }
                yield return null;
            }
            RunShowWaitSkip = 0f;

            // Waits for the previous focus tween's finish callbacks to be removed, for example by
            // FinishHideTween, and clears them outright after 0.5 seconds.
            while (MessageBox.FocusTween.onFinished.Count > 0)
            {
                RunShowWaitSkip += Time.unscaledDeltaTime;
                if (RunShowWaitSkip >= .5f)
                {
                    MessageBox.FocusTween.onFinished.Clear();
                }
                yield return null;
            }
            RunShowWaitSkip = 0f;
        }

        if (MessageBox.PosTween != null)
        {
            while (MessageBox.PosTween.enabled)
            {
                RunShowWaitSkip += Time.unscaledDeltaTime;
                if (RunShowWaitSkip >= .5f)
                {
                    MessageBox.PosTween.enabled = false;
                }
                yield return null;
            }
            RunShowWaitSkip = 0f;
        }

        // The focus widgets are shared across boxes, so this waits for the requested widget's fade
        // to end even if another box started it.
        switch (SelectedFocusType)
        {
            case FocusType.VerticalArrow:
                while (VerticalArrowTween.enabled)
                {
                    RunShowWaitSkip += Time.unscaledDeltaTime;
                    if (RunShowWaitSkip >= .5f)
                    {
                        VerticalArrowTween.enabled = false;
                    }
                    yield return null;
                }
                RunShowWaitSkip = 0f;
                break;
            case FocusType.HorizontalArrow:
                while (HorizontalArrowTween.enabled)
                {
                    RunShowWaitSkip += Time.unscaledDeltaTime;
                    if (RunShowWaitSkip >= .5f)
                    {
                        HorizontalArrowTween.enabled = false;
                    }
                    yield return null;
                }
                RunShowWaitSkip = 0f;
                break;
            case FocusType.LightCircle:
                while (LightCircleTween.enabled)
                {
                    RunShowWaitSkip += Time.unscaledDeltaTime;
                    // The light circle gets 0.75 seconds before being forced, longer than the 0.5
                    // seconds used for the other widgets.
                    if (RunShowWaitSkip >= .75f)
                    {
                        LightCircleTween.enabled = false;
                    }
                    yield return null;
                }
                RunShowWaitSkip = 0f;
                break;
            case FocusType.HandPointer:
                while (HandPointerFadeTween.enabled)
                {
                    RunShowWaitSkip += Time.unscaledDeltaTime;
                    if (RunShowWaitSkip >= .5f)
                    {
                        HandPointerFadeTween.enabled = false;
                    }
                    yield return null;
                }
                RunShowWaitSkip = 0f;
                break;
            case FocusType.MultiFrame:
                while (MultiFrameFadeTween.enabled)
                {
                    RunShowWaitSkip += Time.unscaledDeltaTime;
                    if (RunShowWaitSkip >= .5f)
                    {
                        MultiFrameFadeTween.enabled = false;
                    }
                    yield return null;
                }
                RunShowWaitSkip = 0f;
                break;
        }

        // These five flags are cleared by FinishHideMessage, FinishHideTween and the end of
        // RunHideMessage. Waiting on them keeps the new content from being written while the old
        // message is still fading out.
        while (MessageBox.MessageInUse)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= .5f)
            {
                MessageBox.MessageInUse = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        while (MessageBox.TweenInUse)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= .5f)
            {
                MessageBox.TweenInUse = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        while (MessageBox.WaitingOnHide)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= .5f)
            {
                MessageBox.WaitingOnHide = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        while (MessageBox.MessageHideRequested)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= .5f)
            {
                MessageBox.MessageHideRequested = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        while (MessageBox.WaitingOnTweenHide)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= .5f)
            {
                MessageBox.WaitingOnTweenHide = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        // Waits for an earlier paused message's timescale easing to finish, and stops it after 0.5
        // seconds.
        while (WantForcedTimescale)
        {
            RunShowWaitSkip += Time.unscaledDeltaTime;
            if (RunShowWaitSkip >= .5f)
            {
                WantForcedTimescale = false;
            }
            yield return null;
        }
        RunShowWaitSkip = 0f;

        // Waiting for the end of the frame applies the changes below after this frame's Update has
        // run.
        yield return new WaitForEndOfFrame();
        // Drops any unforce request left by an earlier hide, so Update does not end this message's
        // timescale forcing as soon as it reaches the target.
        UnforceNextTimescaleMatch = false;

        // A message that does not ask for darkening turns the background off.
        DarkBackground.cachedGameObject.SetActive(DarkenBackground);

        // With PauseWhileActive the target is 0 and Update eases toward it. Without it, forcing is
        // off and the target is 1.
        WantForcedTimescale = PauseWhileActive;

        ForcedTimescale = PauseWhileActive ? 0f : 1f;

        // MessageInUse stays true until FinishHideMessage, which blocks the next show on this box
        // until then.
        MessageBox.MessageInUse = true;
        MessageBox.Tween.gameObject.SetActive(true);
        MessageBox.MessageHeading.text = Heading;
        MessageBox.MessageDescription.text = Description;

        // An AutoHideTime of 0 or less leaves the box up until something calls HideMessage.
        MessageBox.AutoHide = AutoHideTime > 0f;
        MessageBox.CurHideTime = 0f;
        MessageBox.HideTime = AutoHideTime;

        MessageBox.Tween.PlayForward();

        // A Type of None gives no anchor data. The arrow and MultiFrame cases read that data, so
        // they need a real Type.
        TweenAnchorData AnchorData = Type == TutorialTypes.None ? null : ArrowTweenAnchorData[(int)Type];
        SetTweenBounceBounds BounceBounds = null;
        switch (SelectedFocusType)
        {
            case FocusType.VerticalArrow:
                MessageBox.FocusTween = VerticalArrowTween;
                SetWidgetAnchors(VerticalArrow, AnchorData);

                // UpdateBounds runs after the new anchors are applied, so the bounce range follows
                // the arrow's new position before PlayTween starts.
                BounceBounds = VerticalArrowChildWidget.GetComponent<SetTweenBounceBounds>();
                BounceBounds.UpdateBounds();

                // The flip setting comes from the anchor entry, so one arrow sprite can point
                // either way.
                VerticalArrowChildWidget.GetComponent<UISprite>().flip = AnchorData.Flip;
                VerticalArrowTween.PlayForward();
                BounceBounds.PlayTween();

                MessageBox.PosTween = BounceBounds.PositionTween;
                break;
            case FocusType.HorizontalArrow:
                MessageBox.FocusTween = HorizontalArrowTween;
                SetWidgetAnchors(HorizontalArrow, AnchorData);

                BounceBounds = HorizontalArrowChildWidget.GetComponent<SetTweenBounceBounds>();
                BounceBounds.UpdateBounds();

                HorizontalArrowChildWidget.GetComponent<UISprite>().flip = AnchorData.Flip;
                HorizontalArrowTween.PlayForward();
                BounceBounds.PlayTween();

                MessageBox.PosTween = BounceBounds.PositionTween;
                break;
            case FocusType.LightCircle:
                MessageBox.FocusTween = LightCircleTween;
                // Anchors the circle at the destination first and records that local position as
                // the tween's end, before anchoring it at the start.
                if (TypeTo != TutorialTypes.None)
                {
                    SetWidgetAnchors(LightCircle, ArrowTweenAnchorData[(int)TypeTo]);
                    LightCirclePosTween.to = LightCircle.cachedTransform.localPosition;
                }

                // Leaves the circle anchored at its starting anchors. Reading the local position
                // after each SetWidgetAnchors call gives that anchor set's position, so the order
                // of these steps sets the direction of the move.
                SetWidgetAnchors(LightCircle, AnchorData);

                if (TypeTo != TutorialTypes.None)
                {
                    LightCirclePosTween.from = LightCircle.cachedTransform.localPosition;
                    LightCirclePosTween.PlayForward();
                }

                LightCircleTween.PlayForward();
                // Without TypeTo the circle only fades, and there is no move tween for the box to
                // wait on or reset.
                MessageBox.PosTween = TypeTo != TutorialTypes.None ? LightCirclePosTween : null;
                break;
            case FocusType.HandPointer:
                MessageBox.FocusTween = HandPointerFadeTween;
                if (TypeTo == TutorialTypes.None)
                    Debug.LogError("HandPointer must have a TypeTo!");

                // Same two-step capture as the light circle: end position from TypeTo, then start
                // position from Type. The hand is left anchored at the start.
                SetWidgetAnchors(HandPointer, ArrowTweenAnchorData[(int)TypeTo]);
                HandPointerTween.to = HandPointer.cachedTransform.localPosition;

                SetWidgetAnchors(HandPointer, AnchorData);
                HandPointerTween.from = HandPointer.cachedTransform.localPosition;

                HandPointerTween.PlayForward();
                HandPointerFadeTween.PlayForward();

                MessageBox.PosTween = HandPointerTween;

                // When the first move finishes, the fade-out/fade-in loop begins.
                EndTweenDelegate = new EventDelegate(delegate()
                {
                    FadeOutHandTween(MessageBoxID);
                });
                MessageBox.PosTween.SetOnFinished(EndTweenDelegate);
                break;
            case FocusType.MultiFrame:
                MessageBox.FocusTween = MultiFrameFadeTween;
                SetWidgetAnchors(MultiFrame, AnchorData);
                // Frame rate is ceil(1 / TweenDuration). For example, 0.5 gives 2 frames per
                // second and 0.3 gives ceil(3.33) = 4.
                MultiFrameAnimation.framesPerSecond = Mathf.CeilToInt(1f / TweenDuration);
                MultiFrameAnimation.namePrefix = SpriteAnimPrefix;
                MultiFrameAnimation.loop = true;
                MultiFrameAnimation.enabled = true;
                MultiFrameAnimation.Play();
                MultiFrameFadeTween.PlayForward();
                MessageBox.PosTween = null;
                break;
            case FocusType.None:
                MessageBox.FocusTween = null;
                MessageBox.PosTween = null;
                break;
        }

        // TweenInUse makes the next show on this box wait until FinishHideTween has run.
        if (MessageBox.FocusTween != null)
        {
            MessageBox.TweenInUse = true;
        }

        // The duration is written onto a shared tween, so a later message that passes 0 keeps
        // whatever duration was set last.
        if (MessageBox.PosTween != null && TweenDuration > 0f)
        {
            MessageBox.PosTween.duration = TweenDuration;
        }

        // Set last, so HideMessage, including auto-hide and the stage checks, can start a hide
        // only once everything above is in place.
        MessageBox.FullyShown = true;
    }

    /// <summary>
    /// One step of the hand loop: move (PosTween), fade out (FocusTween reversed), reset and fade
    /// in, move again. Each step installs the callback for the next, and the loop stops at the
    /// first step that finds MessageHideRequested set.
    /// </summary>
    private void FadeOutHandTween(int MessageBoxID)
    {
        MessageData MessageBox = MessageDataList[MessageBoxID];
        MessageBox.PosTween.RemoveOnFinished(EndMessageDelegate);

        // When a hide has been requested, no follow-up callback is installed, but the fade-out
        // below still plays.
        if (!MessageBox.MessageHideRequested)
        {
            EndTweenDelegate = new EventDelegate(delegate()
            {
                FadeInHandTween(MessageBoxID);
            });
            MessageBox.FocusTween.SetOnFinished(EndTweenDelegate);
        }

        MessageBox.FocusTween.PlayReverse();
    }

    private void FadeInHandTween(int MessageBoxID)
    {
        MessageData MessageBox = MessageDataList[MessageBoxID];
        MessageBox.FocusTween.RemoveOnFinished(EndMessageDelegate);

        if (MessageBox.MessageHideRequested)
            return;

        // Moves the hand back to its start while it is transparent, so the next move starts from
        // the start point.
        MessageBox.PosTween.ResetToBeginning();
        EndTweenDelegate = new EventDelegate(delegate() 
        {
            ReplayHandTween(MessageBoxID);
        });
        MessageBox.FocusTween.SetOnFinished(EndTweenDelegate);
        MessageBox.FocusTween.PlayForward();
    }

    private void ReplayHandTween(int MessageBoxID)
    {
        MessageData MessageBox = MessageDataList[MessageBoxID];
        MessageBox.FocusTween.RemoveOnFinished(EndMessageDelegate);

        // Stops the loop here if a hide began during the fade-in.
        if (MessageBox.MessageHideRequested)
            return;

        EndTweenDelegate = new EventDelegate(delegate() {
            FadeOutHandTween(MessageBoxID);
        });
        MessageBox.PosTween.SetOnFinished(EndTweenDelegate);
        MessageBox.PosTween.PlayForward();
    }

    /// <summary>
    /// Anchor entries are read in the order top, right, bottom, left, so each entry needs at least
    /// four. With OnEnable updates, anchors are not recalculated every frame, and
    /// ResetAndUpdateAnchors applies them at once so the caller can read the new position right
    /// away.
    /// </summary>
    private void SetWidgetAnchors(UIWidget InWidget, TweenAnchorData AnchorData)
    {
        InWidget.topAnchor = AnchorData.Anchor[0];
        InWidget.rightAnchor = AnchorData.Anchor[1];
        InWidget.bottomAnchor = AnchorData.Anchor[2];
        InWidget.leftAnchor = AnchorData.Anchor[3];
        InWidget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        InWidget.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// Returns true only when a hide has been started. It returns false while the box is still
    /// being shown or is already hiding, because RunHideMessage clears FullyShown first. Callers in
    /// Update poll it every frame until it succeeds.
    /// </summary>
    public bool HideMessage(int MessageBoxID, bool SendCallback = true)
    {
        if (MessageDataList[MessageBoxID].FullyShown)
        {
            StartCoroutine(RunHideMessage(MessageBoxID, SendCallback));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reverses the box fade and the focus fade, each finishing through its own callback, ends the
    /// hand loop and requests timescale 1. With SendCallback it then calls OnNotificationRemoved to
    /// advance the stage. It does not wait for the fade-outs to finish.
    /// </summary>
    public IEnumerator RunHideMessage(int MessageBoxID, bool SendCallback = true)
    {
        #region Hide waiting
        MessageData MessageBox = MessageDataList[MessageBoxID];
        // Clearing FullyShown first makes any further HideMessage call for this box return false.
        MessageBox.FullyShown = false;

        if (MessageBox.MessageHideRequested)
            yield break;

        MessageBox.MessageHideRequested = true;


        // If the box is still fading in, this waits for up to 3 unscaled seconds, then forces the
        // tween off and finishes the hide directly.
        while (MessageBox.Tween.enabled)
        {
            OverrideTimeWait += Time.unscaledDeltaTime;
            if (OverrideTimeWait >= 3f)
            {
                MessageBox.Tween.enabled = false;
                FinishHideMessage(MessageBoxID);
                OverrideTimeWait = 0f;
            }
            yield return null;
        }
        #endregion

        if(MessageBox.Tween != null)
        {
            MessageBox.WaitingOnHide = true;
            // A box that is already fully transparent finishes at once, because reversing it would
            // not fire a finish callback that matters.
            if(Mathf.Approximately((MessageBox.Tween as TweenAlpha).value, 0f))
            {
                FinishHideMessage(MessageBoxID);
            }
            else
            {
                MessageBox.Tween.PlayReverse();
                EndMessageDelegate = new EventDelegate(delegate() {
                    FinishHideMessage(MessageBoxID);
                });
                MessageBox.Tween.SetOnFinished(EndMessageDelegate);
            }
        }

        // WaitingOnTweenHide keeps the next show on this box waiting until FinishHideTween has run
        // after the reverse fade.
        if(MessageBox.FocusTween != null)
        {
            MessageBox.WaitingOnTweenHide = true;
            if(MessageBox.FocusTween.onFinished.Count > 0)
            {
                MessageBox.FocusTween.RemoveOnFinished(EndMessageDelegate);
            }
            MessageBox.FocusTween.PlayReverse();
            EndTweenDelegate = new EventDelegate(delegate() {
                FinishHideTween(MessageBoxID);
            });
            MessageBox.FocusTween.SetOnFinished(EndTweenDelegate);
        }

        // The hand's move loop ends here, so a hand caught mid-move stops once it gets there.
        if(MessageBox.PosTween != null && MessageBox.PosTween.onFinished.Count > 0)
        {
            MessageBox.PosTween.onFinished.Clear();
        }

        // The tutorial is marked inactive while the fades are still running, so Update can request
        // the next message at once. RunShowMessage's waits then hold that message back until this
        // box is free.
        IsTutorialActive = false;
        // Together these let Update ease the timescale back to 1 and then stop forcing it.
        ForcedTimescale = 1f;
        UnforceNextTimescaleMatch = true;

        // Hides started without a callback, as from CancelActiveTutorial, remove the message but
        // leave the stage and timer as they were.
        if (SendCallback)
            OnNotificationRemoved(MessageBoxID);

        // No yields come after the wait loop, so this is cleared in the same frame the fade-outs
        // start. The hand loop's checks are made while it is still set.
        MessageBox.MessageHideRequested = false;
    }

    private void FinishHideMessage(int MessageBoxID)
    {
        MessageData MessageBox = MessageDataList[MessageBoxID];
        MessageBox.Tween.RemoveOnFinished(EndMessageDelegate);
        // Only box 0 turns the dark background off, so hiding box 1 leaves the darkening of a tap
        // prompt in place.
        if (DarkBackground.cachedGameObject.activeInHierarchy && MessageBoxID == 0)
        {
            DarkBackground.cachedGameObject.SetActive(false);
        }
        // Clearing these two flags frees the box for the next RunShowMessage.
        MessageBox.MessageInUse = false;
        MessageBox.WaitingOnHide = false;
    }

    private void FinishHideTween(int MessageBoxID)
    {
        MessageData MessageBox = MessageDataList[MessageBoxID];
        MessageBox.FocusTween.RemoveOnFinished(EndTweenDelegate);
        if (MessageBox.PosTween != null)
        {
            // Returns the move tween to its start and disables it, so the next show begins from
            // the start and its wait on the move tween ends.
            MessageBox.PosTween.ResetToBeginning();
            MessageBox.PosTween.enabled = false;
        }

        // The sprite animation is shared, so any focus hide stops it, not just a MultiFrame one.
        if(MultiFrameAnimation.isActiveAndEnabled)
        {
            MultiFrameAnimation.enabled = false;
        }

        MessageBox.TweenInUse = false;
        MessageBox.WaitingOnTweenHide = false;
    }

    /// <summary>
    /// Only boxes that are FullyShown start hiding. Boxes still being shown are left alone.
    /// </summary>
    public void HideAllMessages(bool SendCallback = true)
    {
        for (int i = 0; i < MessageDataList.Count; i++)
        {
            HideMessage(i, SendCallback);
        }
    }

    public void OnSkipTapped()
    {
        // Read by tap-to-continue stages on the next Update.
        HasSkipTapped = true;
    }

    public void SetTutorialsPaused(bool IsPaused)
    {
        // While paused, Update skips all tutorial logic. Running show and hide coroutines keep
        // going.
        IsTutorialsPaused = IsPaused;
    }

    public void OnNotificationRemoved(int MessageBoxID)
    {
        // Each hide that sends its callback moves the script one stage on and restarts the delay
        // timer. A stage that hides two boxes with callbacks would advance twice.
        TutorialStage++;
        TimeSinceLastTutorialMessage = 0;
        HasSkipTapped = false;
    }

    public void OnNotificationStarted(int MessageBoxID)
    {
        // Called at the start of every show, before anything is visible.
        IsTutorialActive = true;
    }

    /// <summary>
    /// Hides every fully shown box and resets the shared flags. With DoCallback, each hidden box
    /// also advances the stage, unless ResetStage then sets it back to 0.
    /// HasCompletedReverseTutorial and ResetActiveIfControlsChanged keep their values.
    /// </summary>
    public void CancelActiveTutorial(bool ResetStage = false, bool DoCallback = true)
    {
        HideAllMessages(DoCallback);
        IsTutorialActive = false;
        // Forcing is switched off here, so Update stops writing Time.timeScale after this call.
        UnforceNextTimescaleMatch = false;
        WantForcedTimescale = false;
        HasSkipTapped = false;
        IsTutorialsPaused = false;
        AnalyticsSpecialCameraRecord = false;
        AnalyticsSpecialTimeProgressionRecord = false;
        // The reset comes after the hides, because a hide whose box is not fading runs its
        // callback inside HideAllMessages and would otherwise leave the stage at 1.
        if (ResetStage)
            TutorialStage = 0;
    }

    public void OnChangeControls()
    {
        // Cancels without callbacks, so the stage stays the same and its prompt shows again on a
        // later frame in the form for the new control mode.
        if (ResetActiveIfControlsChanged)
            CancelActiveTutorial(false, false);
    }

    public void ResetTutorials()
    {
        // Resets to stage 0 and hides everything without advancing any stage.
        CancelActiveTutorial(true, false);
    }

    /// <summary>
    /// RunShowMessage handles each member in two places: the wait for the widget's tween and the
    /// setup of the widget.
    /// </summary>
    public enum FocusType
    {
        VerticalArrow,
        HorizontalArrow,
        LightCircle,
        HandPointer,
        MultiFrame,
        None,
    }

    /// <summary>
    /// Each member's numeric value is its index into ArrowTweenAnchorData, so inserting or
    /// reordering members shifts every anchor lookup after that point.
    /// </summary>
    public enum TutorialTypes
    {
        Arrow_EngineButton,
        Arrow_LandingGearButton,
        Arrow_DrivingGearButton,
        Arrow_GameplayButtons,
        Arrow_Altimeter,
        Arrow_SwitchCameraButton,
        Arrow_MenuButton,
        Arrow_Minimap,
        Arrow_Speedometer,
        Arrow_Throttle,
        Arrow_MinimapZoomIn,
        Arrow_MinimapZoomOut,
        Arrow_NotifcationBox,
        Light_EngineButton,
        Light_LandingGearButton,
        Light_DrivingGearButton,
        Light_SwitchCameraButton,
        Light_MenuButton,
        Light_Minimap,
        Light_MinimapZoomIn,
        Light_MinimapZoomOut,
        Hand_ThrottleBottom,
        Hand_ThrottleTop,
        Hand_JoystickCenter,
        Hand_JoystickBottom,
        Hand_JoystickTop,
        Pos_Joystick,
        Arrow_TimeProgression,
        Arrow_SpecialButton,
        Light_TimeProgression,
        Light_SpecialButton,
        Hand_ThrottleRightTop,
        Hand_ThrottleRightMid,
        None,
    }
}
