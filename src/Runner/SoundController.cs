/*
 * Plays the runner's audio through six separate AudioSequencer channels: fx, characterFx,
 * questions, bgLoop, characterLoop and countdown. Each enum names the sounds of one channel. The
 * matching Play overload sends a request to that channel, and a GetClip overload maps the enum
 * value to its inspector-assigned clip field. Cleanup forwards to every sequencer except
 * countdown.
 */
using UnityEngine;

using PRIVIVEX.Utils;

namespace PRIVIVEX.Runner
{
	public class SoundController : MonoBehaviour
	{
		[System.Serializable]
		public enum FX { RING_COLLECTIBLES_FLY, BARRIER_HIT_LOST_LIFE, LOST_ALL_LIVES,
			COIN_COLLECT, COLLECTIBLE_CORRECT, COLLECTIBLE_WRONG, POWERUP_BOARD_OPEN,
			POWERUP_BOARD_BUTTON, COLLECTIBLE_MONTH_CORRECT, OBSTACLE_SLIP_RAIN,
			OBSTACLE_SLIP_SNOW
		};
		public AudioSequencer fx;
		/// <summary>
		/// There is one field per FX value. A new FX value needs both a field and a GetClip case,
		/// or GetClip returns null for it.
		/// </summary>
		public AudioClip FX_RING_COLLECTIBLES_FLY,
				FX_BARRIER_HIT_LOST_LIFE,
				FX_LOST_ALL_LIVES,
				FX_COIN_COLLECT,
				FX_COLLECTIBLE_CORRECT,
			FX_COLLECTIBLE_WRONG,
			FX_POWERUP_BOARD_OPEN,
			FX_POWERUP_BOARD_BUTTON,
			FX_COLLECTIBLE_MONTH_CORRECT,
			FX_OBSTACLE_SLIP_RAIN,
			FX_OBSTACLE_SLIP_SNOW;

		[System.Serializable]
		public enum CHARACTER_FX { SLIDE, JUMP, JUMP_SUPER, JUMP_JETPACK, DODGE };
		public AudioSequencer characterFx;
		public AudioClip CHARACTER_FX_SLIDE,
		CHARACTER_FX_JUMP,
			CHARACTER_FX_JUMP_SUPER,
		CHARACTER_FX_JUMP_JETPACK,
		CHARACTER_FX_DODGE;

		[System.Serializable]
		public enum QUESTION { ASK, HINT };
		public AudioSequencer questions;

		[System.Serializable]
		public enum BG_LOOP { BACKGROUND_MUSIC_DAY, BACKGROUND_MUSIC_WEEK, BACKGROUND_MUSIC_MONTH,
		BACKGROUND_MUSIC_YEAR };
		public AudioSequencer bgLoop;
		public AudioClip BG_LOOP_BACKGROUND_MUSIC_DAY,
		BG_LOOP_BACKGROUND_MUSIC_WEEK,
		BG_LOOP_BACKGROUND_MUSIC_MONTH,
		BG_LOOP_BACKGROUND_MUSIC_YEAR;

		[System.Serializable]
		public enum CHARACTER_LOOP { FLY_WOBBLY, FLY_JETPACK, RUN_SHIELD };
		public AudioSequencer characterLoop;
		public AudioClip CHARACTER_LOOP_FLY_WOBBLY,
		CHARACTER_LOOP_FLY_JETPACK,
		CHARACTER_LOOP_RUN_SHIELD;

		[System.Serializable]
		public enum COUNTDOWN { NUMBER, GO };
		public AudioSequencer countdown;
		/// <summary>
		/// NUMBER maps to COUNTDOWN_BEEP, so one clip serves every countdown number.
		/// </summary>
		public AudioClip COUNTDOWN_BEEP,
		COUNTDOWN_GO;

		public void Play(FX item)
		{
			fx.PlaySequence(GetClip(item));
		}

		public void Play(FX item, AudioClip clip)
		{
			// The effect plays first, followed by the extra clip in the same sequence, such as an
			// answer's voice line.
			fx.PlaySequence(new AudioClip[] { GetClip(item), clip });
		}

		public void Play(CHARACTER_FX item)
		{
			characterFx.PlaySequence(GetClip(item));
		}

		public void Play(QUESTION item, AudioClip clip)
		{
			questions.PlaySequence(clip);
		}

		public void Play(BG_LOOP item)
		{
			bgLoop.PlaySequence(GetClip(item));
		}

		public void Play(CHARACTER_LOOP item)
		{
			characterLoop.PlaySequence(GetClip(item));
		}

		public void Play(COUNTDOWN item)
		{
			countdown.PlaySequence(GetClip(item));
		}

		private AudioClip GetClip(FX item)
		{
			// Logs every FX request.
			Debug.Log(item);

			switch(item)
			{
				case FX.RING_COLLECTIBLES_FLY:
					return FX_RING_COLLECTIBLES_FLY;

				case FX.BARRIER_HIT_LOST_LIFE:
					return FX_BARRIER_HIT_LOST_LIFE;

				case FX.LOST_ALL_LIVES:
					return FX_LOST_ALL_LIVES;

				case FX.COIN_COLLECT:
					return FX_COIN_COLLECT;

				case FX.COLLECTIBLE_CORRECT:
					return FX_COLLECTIBLE_CORRECT;

				case FX.COLLECTIBLE_WRONG:
					return FX_COLLECTIBLE_WRONG;

				case FX.POWERUP_BOARD_OPEN:
					return FX_POWERUP_BOARD_OPEN;

				case FX.POWERUP_BOARD_BUTTON:
					return FX_POWERUP_BOARD_BUTTON;

				case FX.COLLECTIBLE_MONTH_CORRECT:
					return FX_COLLECTIBLE_MONTH_CORRECT;

				case FX.OBSTACLE_SLIP_RAIN:
					return FX_OBSTACLE_SLIP_RAIN;

				case FX.OBSTACLE_SLIP_SNOW:
					return FX_OBSTACLE_SLIP_SNOW;

				// IMPOSSIBLE!!!
				default: return null;
			}
		}

		private AudioClip GetClip(CHARACTER_FX item)
		{
			switch(item)
			{
				case CHARACTER_FX.SLIDE:
					return CHARACTER_FX_SLIDE;

				case CHARACTER_FX.JUMP:
					return CHARACTER_FX_JUMP;

				case CHARACTER_FX.JUMP_SUPER:
					return CHARACTER_FX_JUMP_SUPER;

				case CHARACTER_FX.JUMP_JETPACK:
					return CHARACTER_FX_JUMP_JETPACK;

				case CHARACTER_FX.DODGE:
					return CHARACTER_FX_DODGE;

				// IMPOSSIBLE!!!
				default:
					return null;
			}
		}

		private AudioClip GetClip(BG_LOOP item)
		{
			switch(item)
			{
				case BG_LOOP.BACKGROUND_MUSIC_DAY:
					return BG_LOOP_BACKGROUND_MUSIC_DAY;

				case BG_LOOP.BACKGROUND_MUSIC_WEEK:
					return BG_LOOP_BACKGROUND_MUSIC_WEEK;

				case BG_LOOP.BACKGROUND_MUSIC_MONTH:
					return BG_LOOP_BACKGROUND_MUSIC_MONTH;

				case BG_LOOP.BACKGROUND_MUSIC_YEAR:
					return BG_LOOP_BACKGROUND_MUSIC_YEAR;

				// IMPOSSIBLE!!!
				default:
					return null;
			}
		}

		private AudioClip GetClip(CHARACTER_LOOP item)
		{
			// This switch has no default; an unmatched value falls through to the null return
			// below, giving the same result as the other GetClip overloads.
			switch(item)
			{
				case CHARACTER_LOOP.FLY_WOBBLY:
					return CHARACTER_LOOP_FLY_WOBBLY;

				case CHARACTER_LOOP.FLY_JETPACK:
					return CHARACTER_LOOP_FLY_JETPACK;

				case CHARACTER_LOOP.RUN_SHIELD:
					return CHARACTER_LOOP_RUN_SHIELD;
			}

			//IMPOSSIBLE!!!
			return null;
		}

		private AudioClip GetClip(COUNTDOWN item)
		{
			switch(item)
			{
				case COUNTDOWN.NUMBER:
					return COUNTDOWN_BEEP;

				case COUNTDOWN.GO:
					return COUNTDOWN_GO;

				default:
					return null;
			}
		}

		public void Cleanup()
		{
			fx.Cleanup();
			questions.Cleanup();
			characterFx.Cleanup();
			bgLoop.Cleanup();
			characterLoop.Cleanup();
		}
	}
}
