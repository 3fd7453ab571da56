/*
 * Each frame reads the raw keys, pairs them with the avatar's facing in an InputData, and routes
 * them by the current UI panel. On the title, Start begins the game; on the stage, Start goes to
 * the pause handler and other input, while unpaused, is turned into avatar actions chosen by the
 * avatar's current state. Special moves go through DetectSkillInput, which advances a Skill's
 * input sequence.
 */
using System;
using UnityEngine;

public class InputController : MonoBehaviour
{
	[SerializeField]
	private PlayerInputKeys keys;

	[SerializeField]
	private AvatarController avatar;

	private void Update()
	{
		InputData input = new InputData();
		input.isFaceRight = avatar.IsFaceRight();
		input.data = keys.Detect();
		if (UiController.inst.current == PanelType.Stage)
		{
			// The pause key is checked before isPaused, so it is read even while the game is
			// paused; all other input is dropped while paused.
			if (input.HasStart())
			{
				GameController.inst.OnPauseKey();
			}
			if (!GameController.inst.isPaused)
			{
				ApplyInput(input);
			}
		}
		else if (UiController.inst.current == PanelType.Title && input.HasStart())
		{
			GameController.inst.OnGameStart();
		}
	}

	private void ApplyInput(InputData input)
	{
		switch (avatar.state)
		{
		case State.Idle:
		case State.Walk:
			// Priority in Idle and Walk: A and B together, then A, then B, then movement.
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
			}
			else if (input.HasA())
			{
				if (avatar.isCatchingOppo)
				{
					// While holding an opponent, A with a horizontal direction throws, passing
					// whether Left is held; A alone attacks the held opponent.
					if (input.HasX())
					{
						avatar.ThrowOpponent(input.HasL());
					}
					else
					{
						avatar.CatchAttack();
					}
				}
				else
				{
					avatar.AttackPre(AttackType.Punch);
				}
			}
			else if (input.HasB())
			{
				avatar.Jump(input.GetYdir(), input.GetXdir());
			}
			else
			{
				if (input.HasY())
				{
					avatar.Walk(input.GetYdir(), true);
				}
				// Vertical and horizontal input can both call Walk in one frame, and Idle is
				// chosen only when no direction is held.
				if (input.HasX())
				{
					avatar.Walk(input.GetXdir(), true);
				}
				else if (input.HasNoXY())
				{
					avatar.Idle(false);
				}
			}
			break;
		case State.Jump:
			if (avatar.isCatchingOppo)
			{
				// When holding an opponent, only A acts and breaks; otherwise a horizontal
				// direction still reaches Flip below.
				if (input.HasA())
				{
					avatar.DropCrash();
					break;
				}
			}
			else if (input.HasA())
			{
				if (input.HasD())
				{
					avatar.JumpAttack(true);
				}
				else
				{
					avatar.JumpAttack(false);
				}
				break;
			}
			if (input.HasX())
			{
				avatar.Flip(input.GetYdir(), input.GetXdir());
			}
			break;
		case State.Jump_Flip:
			if (input.HasA())
			{
				if (input.HasD())
				{
					avatar.JumpAttack(true);
				}
				else
				{
					avatar.JumpAttack(false);
				}
			}
			break;
		case State.Drop:
			// An attack while dropping is allowed only while GetDropHeight is above this
			// threshold.
			if (avatar.GetDropHeight() > 1.75f && input.HasA())
			{
				if (input.HasD())
				{
					avatar.JumpAttack(true);
				}
				else
				{
					avatar.JumpAttack(false);
				}
			}
			break;
		case State.Land:
			break;
		case State.AttackPre:
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
				break;
			}
			// Skill 0 is checked only on a frame where forward is newly pressed, and turning is
			// allowed only while comboLevel is at most Second.
			if (input.HasForwardKey(KeyState.OnPress))
			{
				if (DetectSkillInput(0, input))
				{
					break;
				}
				if (avatar.comboLevel <= ComboLevel.Second)
				{
					avatar.Face(input.HasL());
				}
			}
			if (input.HasY())
			{
				avatar.ThrowWeapon();
			}
			break;
		case State.Attack:
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
			}
			else if (input.HasForwardKey(KeyState.OnPress) && DetectSkillInput(0, input))
			{
				break;
			}
			break;
		case State.AttackRecover:
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
				break;
			}
			if (input.HasX() && avatar.comboLevel <= ComboLevel.Second)
			{
				avatar.Face(input.HasL());
			}
			if (input.HasA())
			{
				// Below combo level Second, A keeps attacking; at Second or above, it winds up the combo
				// attack.
				if (avatar.comboLevel < ComboLevel.Second)
				{
					avatar.Attack();
				}
				else
				{
					avatar.AttackPre(AttackType.Combo);
				}
				break;
			}
			break;
		case State.ComboRecover:
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
				break;
			}
			if (input.HasY() && input.HasA())
			{
				// Up or Down with A throws toward the side the avatar faces.
				avatar.ThrowOpponent(!input.isFaceRight);
				break;
			}
			if (input.HasX() && avatar.comboLevel <= ComboLevel.Second)
			{
				avatar.Face(input.HasL());
			}
			if (input.HasA())
			{
				avatar.AttackPre(AttackType.Final);
			}
			break;
		case State.Catch:
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
			}
			else if (input.HasA())
			{
				if (input.HasX())
				{
					avatar.ThrowOpponent(input.HasL());
				}
				else
				{
					avatar.CatchAttack();
				}
			}
			else if (input.HasB())
			{
				avatar.Jump(input.GetYdir(), input.GetXdir());
			}
			else
			{
				if (input.HasY())
				{
					avatar.Walk(input.GetYdir(), true);
				}
				if (input.HasX())
				{
					avatar.Walk(input.GetXdir(), true);
				}
			}
			break;
		case State.SpecialSkill:
			// Skill 1 is checked here, so it can follow another skill whose id matches its
			// conditionSkill.
			if (DetectSkillInput(1, input))
			{
				break;
			}
			break;
		case State.Damaged:
			if (input.HasBindAB())
			{
				avatar.RollingAttack();
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Ticks the skill's timer on every call rather than every frame, then tests whether this frame
	/// matches the next expected InputFrame. Progress returns true only on the last frame, so a
	/// two-frame skill needs two matching calls within inputTime calls. A completed sequence fires
	/// only if the avatar's state is in the skill's conditions and, during a special skill, the
	/// running skill matches conditionSkill; otherwise the progress is cleared. Returns true only
	/// when the skill was used.
	/// </summary>
	private bool DetectSkillInput(int skillId, InputData input)
	{
		Skill skill = avatar.GetSkill(skillId);
		skill.Count();
		if (input.ContainInputFrame(skill.GetFrame()) && skill.Progress())
		{
			if (skill.conditions.Contains(avatar.state))
			{
				if (avatar.state != State.SpecialSkill || (avatar.state == State.SpecialSkill && avatar.usingSkillId == skill.conditionSkill))
				{
					avatar.UseSkill(skillId);
					skill.Clear();
					return true;
				}
				skill.Clear();
			}
			else
			{
				skill.Clear();
			}
		}
		return false;
	}
}
