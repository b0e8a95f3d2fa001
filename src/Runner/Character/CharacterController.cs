/*
 * Moves the runner character between three horizontal lanes and keeps its animator, sounds and
 * action state in step. Each frame, unless input processing is switched off, it reads the input
 * controller and turns the pressed directions into one action. Lane moves are DOTween moves of the
 * container transform, and animator triggers and sounds go through the state property. Clip-end
 * events from the character state machine return the state to RUN, and a special obstacle hit
 * pushes the character sideways and back. Input handling, tween callbacks and clip events all
 * share the lane and _state fields.
 */
using UnityEngine;
using PRIVIVEX.Character;
using DG.Tweening;
using PRIVIVEX.InputProcessor;

namespace PRIVIVEX.Runner.Character
{
  public class CharacterController : MonoBehaviour
  {
    public GameController gameController;

    public float characterSpeedMultiplier;
    public SpaceKid spaceKid;

    //these are offsets from the center
    public float leftLanePosition;
    public float rightLanePosition;

    /// <summary>
    /// Written through the state property, which drives the animator and sounds, and also directly
    /// by tween callbacks and clip events, which only record RUN without setting triggers or
    /// playing sounds.
    /// </summary>
    private ActionState _state;
    private InputController inputController;
    
    /// <summary>
    /// Holds the destination lane: processInput updates it before the move tween starts, so
    /// mid-move it can differ from the visual position.
    /// </summary>
    private HLANE lane;
    
    private bool _doProcessInput = true;

    private void OnEnable()
    {
      // The event is static, so OnDisable removes the handler again to stop a disabled controller
      // from reacting to clip ends.
      CharacterStateMachine.OnClipEndString += HandleClipEventSimpleString;
    }

    private void OnDisable()
    {
      CharacterStateMachine.OnClipEndString -= HandleClipEventSimpleString;
    }

    private void Awake()
    {
      inputController = new InputController();
    }

    //this currently just makes the player move into the other lane
    public void hitSpecialType(World.ObstaclePiece.SPECIALTYPE specialType)
    {
      Debug.Log("GOT SPUNOUT!!!");
      // Goes through the state setter, so the SPUNOUT trigger is set; no sound case matches it.
      // Every special type is handled the same way.
      state = ActionState.SPUNOUT; 
      
      spaceKid.containerTransform.DOKill();
      
      // From MIDDLE the target is a random side, and from a side it is MIDDLE; for any other lane
      // it stays NONE, which getPositionFromLane maps to the centre.
      HLANE targetLane = HLANE.NONE;
      switch (lane)
      {
        case HLANE.MIDDLE:
          targetLane = PRIVIVEX.Utils.BoolUtils.GetRandom() ? HLANE.LEFT : HLANE.RIGHT;
          break;
        case HLANE.LEFT:
        case HLANE.RIGHT:
          targetLane = HLANE.MIDDLE;
          break;
      }

      spaceKid.containerTransform.DOKill();
      // lane is not changed, so the second tween returns to the current lane. For example, from
      // MIDDLE with a random LEFT, the character slides to leftLanePosition and back to zero over
      // one second.
      spaceKid.containerTransform.
        DOMove(getPositionFromLane(targetLane), 0.5f).
        OnComplete(() =>
        {
          spaceKid.containerTransform.
          DOMove(getPositionFromLane(), 0.5f);
        });
    }

    /// <summary>
    /// For various reasons (e.g. pause) we need to not allow processing input
    /// </summary>
    public bool doProcessInput
    {
      set
      {
        // Clearing triggers whenever the flag is set means a trigger queued before a pause cannot
        // fire after it.
        resetAllTriggers();
        _doProcessInput = value;
      }
    }
    
    private void Update()
    {
      if (!_doProcessInput)
      {
        return;
      }
      
      processInput();
    }

    public void RefreshSpeed()
    {
      // characterSpeed is a fixed 1, so this puts both animators back to normal playback speed.
      spaceKid.containerAnimator.speed = characterSpeed;
      spaceKid.modelAnimator.speed = characterSpeed;
    }

    private float characterSpeed
    {
      get
      {
        return 1f;
      }
    }

    public void ResetToIdle()
    {
      // MIDDLE matches the zero position set next, because getPositionFromLane maps MIDDLE to
      // Vector3.zero.
      lane = HLANE.MIDDLE;
      spaceKid.containerTransform.position = Vector3.zero;
      spaceKid.containerTransform.DOKill();
      resetAllTriggers();
      spaceKid.modelAnimator.Play("IDLE");
    }

    public ActionState state
    {
      get
      {
        return _state;
      }
      set
      {
        _state = value;

        // WAVE skips the trigger path: Play switches the clip at once, no triggers are cleared and
        // no sound plays.
        if (_state == ActionState.WAVE)
        {
          //never really delay with waving in case we're pausing, game over etc.
          spaceKid.modelAnimator.Play (_state.ToString());
          return;
        }

        resetAllTriggers();

        Debug.LogFormat("CHANGING CHARACTER STATE {0}", _state.ToString());

        // The trigger name is the enum name, so the animator's trigger names must match the
        // ActionState members.
        Utils.AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.modelAnimator, _state.ToString()); 

        //sounds here
        switch (_state)
        {
          case ActionState.DUCK:
            gameController.soundController.Play (SoundController.CHARACTER_FX.SLIDE);
            break;

          case ActionState.JUMP:
            // When both powerups are active, SHOES takes precedence over JETPACK.
            if (Globals.runnerActivatedPowerups[POWERUP.SHOES])
            {
              gameController.soundController.Play (SoundController.CHARACTER_FX.JUMP_SUPER);
            }
            else if (Globals.runnerActivatedPowerups[POWERUP.JETPACK])
            {
              gameController.soundController.Play (SoundController.CHARACTER_FX.JUMP_JETPACK);
            }
            else
            {
              gameController.soundController.Play (SoundController.CHARACTER_FX.JUMP);
            }
            break;

          case ActionState.DODGE_LEFT:
          case ActionState.DODGE_RIGHT:
            gameController.soundController.Play (SoundController.CHARACTER_FX.DODGE);
            break;
        }
      }
    }

    private void resetAllTriggers()
    {
      // The list must cover every trigger name the setter can produce, because a Unity trigger
      // stays set until consumed or reset.
      spaceKid.modelAnimator.ResetTrigger ("WAVE");
      spaceKid.modelAnimator.ResetTrigger ("RUN");
      spaceKid.modelAnimator.ResetTrigger ("JUMP");
      spaceKid.modelAnimator.ResetTrigger ("DODGE_LEFT");
      spaceKid.modelAnimator.ResetTrigger ("DODGE_RIGHT");
      spaceKid.modelAnimator.ResetTrigger ("DUCK");
      spaceKid.modelAnimator.ResetTrigger ("PAUSE");
      spaceKid.modelAnimator.ResetTrigger ("GENERIC");
      spaceKid.modelAnimator.ResetTrigger ("SPUNOUT");
    }

    public HLANE GetCurrentLane()
    {
      return lane;
    }

    private void HandleClipEventSimpleString(CharacterType characterType, string dataString)
    {
      //don't flip back to run while pausing....
      if (_state == ActionState.PAUSE)
      {
        return;
      }

      //doing the transition check here rather than using State Machines as you can't keep Unity connecting things together in Animator all the time!
      if (characterType == CharacterType.HUMAN)
      {
        // Assigns the field, not the property, so returning to RUN sets no trigger and plays no
        // sound. Other strings and non-HUMAN characters leave the state alone.
        switch (dataString)
        {
          case "JumpFinished":
          case "SpunOutFinished":
          case "DuckFinished":
          case "turnToRunFinished":
          case "runStarted":
            _state = ActionState.RUN;
            break;
        }
      }
    }
    
    private void processInput()
    {
      // Each later check overwrites checkAction, so when several keys are pressed in one frame the
      // last wins: UP plus LEFT gives DODGE_LEFT, and LEFT plus RIGHT gives DODGE_RIGHT.
      ActionState checkAction = ActionState.NONE;

      inputController.Update();

      if (inputController.actions[InputType.PLUS])
      {
      }

      if (inputController.actions[InputType.MINUS])
      {
      }

      if (inputController.actions[InputType.W])
      {
      }
      
      if (inputController.actions[InputType.UP])
      {
        checkAction = ActionState.JUMP;
      }
      
      if (inputController.actions[InputType.DOWN])
      {
        //if we're jumping pressing down means land on the ground!
        if (_state == ActionState.JUMP)
        {
          checkAction = ActionState.RUN;
        }
        else
        {
          checkAction = ActionState.DUCK;
        }
      }
      
      if (inputController.actions[InputType.LEFT])
      {
        checkAction = ActionState.DODGE_LEFT;
      }
      
      if (inputController.actions[InputType.RIGHT])
      {
        checkAction = ActionState.DODGE_RIGHT;
      }

      if (checkAction == ActionState.NONE)
      {
        return;
      }
      
      if ((checkAction == ActionState.DODGE_LEFT) || (checkAction == ActionState.DODGE_RIGHT))
      {
        // The character moves one lane per press: dodging left from RIGHT reaches MIDDLE, while
        // from LEFT the target stays NONE and the action is dropped.
        HLANE targetLane = HLANE.NONE;
        if (checkAction == ActionState.DODGE_LEFT)
        {
          if (lane == HLANE.MIDDLE)
          {
            targetLane = HLANE.LEFT;
          }
          else if (lane == HLANE.RIGHT)
          {
            targetLane = HLANE.MIDDLE;
          }
        }
        else if (checkAction == ActionState.DODGE_RIGHT)
        {
          if (lane == HLANE.MIDDLE)
          {
            targetLane = HLANE.RIGHT;
          }
          else if (lane == HLANE.LEFT)
          {
            targetLane = HLANE.MIDDLE;
          }
        }

        //CAN'T MOVE!
        if (targetLane == HLANE.NONE)
        {
          checkAction = ActionState.NONE;
        }
        else
        {
          lane = targetLane;
          
          spaceKid.containerTransform.DOKill();
          // The 0.3 s linear move replaces any running lane tween, and on completion the field
          // goes straight back to RUN.
          spaceKid.containerTransform.
          DOMove(getPositionFromLane(), 0.3f).
          SetEase(Ease.Linear).
          OnComplete(() =>
          {
            _state = ActionState.RUN;
          });
        }
      }
      
      // Only a real action reaches the setter, so a blocked dodge fires no trigger and plays no
      // sound.
      if (checkAction != ActionState.NONE)
      {
        state = checkAction;
      }
    }

    public Vector3 getPositionFromLane()
    {
      return getPositionFromLane(lane);
    }

    /// <summary>
    /// Lanes are offsets along world X with Y and Z at zero; NONE and any other value fall back to
    /// the centre.
    /// </summary>
    public Vector3 getPositionFromLane(HLANE targetLane)
    {
      switch (targetLane)
      {
        case HLANE.MIDDLE:
          return Vector3.zero;
        case HLANE.LEFT:
          return new Vector3(leftLanePosition, 0f, 0f);
        case HLANE.RIGHT:
          return new Vector3(rightLanePosition, 0f, 0f);
        default:
          return Vector3.zero;
      }
    }
  }
}
