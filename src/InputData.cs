/*
 * Wraps one frame of raw key state together with the avatar's facing and answers questions about
 * buttons and directions. Forward and backward are resolved against the facing, and skill input
 * frames use Left and Right to mean backward and forward, so one skill definition works facing
 * either way.
 */
using System;

[Serializable]
public class InputData
{
	public bool isFaceRight;

	public RawInputData data;

	public bool IsBind(params InputKey[] keys)
	{
		return data.IsAct(keys);
	}

	public bool IsPress(params InputKey[] keys)
	{
		return data.IsPress(keys);
	}

	public bool IsHold(params InputKey[] keys)
	{
		return data.IsHold(keys);
	}

	public bool IsRelease(params InputKey[] keys)
	{
		return data.IsRelease(keys);
	}

	public bool HasForwardKey(KeyState state = KeyState.Stay)
	{
		switch (state)
		{
		case KeyState.OnPress:
			// Forward is Right when facing right and Left otherwise; facing left, a new Left press
			// counts as forward.
			return (isFaceRight && data.IsPress(InputKey.Right)) || (!isFaceRight && data.IsPress(InputKey.Left));
		case KeyState.OnRelease:
			return (isFaceRight && data.IsRelease(InputKey.Right)) || (!isFaceRight && data.IsRelease(InputKey.Left));
		case KeyState.Stay:
			return (isFaceRight && data.IsHold(InputKey.Right)) || (!isFaceRight && data.IsHold(InputKey.Left));
		default:
			return false;
		}
	}

	public bool HasBackwardKey(KeyState state = KeyState.Stay)
	{
		switch (state)
		{
		case KeyState.OnPress:
			return (isFaceRight && data.IsPress(InputKey.Left)) || (!isFaceRight && data.IsPress(InputKey.Right));
		case KeyState.OnRelease:
			return (isFaceRight && data.IsRelease(InputKey.Left)) || (!isFaceRight && data.IsRelease(InputKey.Right));
		case KeyState.Stay:
			return (isFaceRight && data.IsHold(InputKey.Left)) || (!isFaceRight && data.IsHold(InputKey.Right));
		default:
			return false;
		}
	}

	public bool HasA(KeyState state = KeyState.OnPress)
	{
		switch (state)
		{
		case KeyState.OnPress:
			// A held turbo button counts as a press on every frame, which gives repeated presses;
			// Stay looks at plain A only.
			return data.IsPress(InputKey.A) || data.IsPress(InputKey.TurboA) || data.IsHold(InputKey.TurboA);
		case KeyState.OnRelease:
			return data.IsRelease(InputKey.A) || data.IsRelease(InputKey.TurboA) || data.IsHold(InputKey.TurboA);
		case KeyState.Stay:
			return data.IsHold(InputKey.A);
		default:
			return false;
		}
	}

	public bool HasB(KeyState state = KeyState.OnPress)
	{
		switch (state)
		{
		case KeyState.OnPress:
			// The same turbo rule applies to B.
			return data.IsPress(InputKey.B) || data.IsPress(InputKey.TurboB) || data.IsHold(InputKey.TurboB);
		case KeyState.OnRelease:
			return data.IsRelease(InputKey.B) || data.IsRelease(InputKey.TurboB) || data.IsHold(InputKey.TurboB);
		case KeyState.Stay:
			return data.IsHold(InputKey.B);
		default:
			return false;
		}
	}

	public bool HasBindAB()
	{
		return data.IsAct(InputKey.A, InputKey.B);
	}

	public bool HasNoAB()
	{
		return !HasA(KeyState.OnPress) && !HasB(KeyState.OnPress);
	}

	public bool HasX()
	{
		return HasL() || HasR();
	}

	public bool HasY()
	{
		return HasU() || HasD();
	}

	public bool HasNoXY()
	{
		return !HasX() && !HasY();
	}

	public bool HasL()
	{
		return data.IsAct(InputKey.Left);
	}

	public bool HasR()
	{
		return data.IsAct(InputKey.Right);
	}

	public bool HasU()
	{
		return data.IsAct(InputKey.Up);
	}

	public bool HasD()
	{
		return data.IsAct(InputKey.Down);
	}

	public bool HasStart(KeyState state = KeyState.OnPress)
	{
		switch (state)
		{
		case KeyState.OnPress:
			return data.IsPress(InputKey.Start);
		case KeyState.OnRelease:
			return data.IsRelease(InputKey.Start);
		case KeyState.Stay:
			return data.IsHold(InputKey.Start);
		default:
			return false;
		}
	}

	public bool HasSelect(KeyState state = KeyState.OnPress)
	{
		switch (state)
		{
		case KeyState.OnPress:
			return data.IsPress(InputKey.Select);
		case KeyState.OnRelease:
			return data.IsRelease(InputKey.Select);
		case KeyState.Stay:
			return data.IsHold(InputKey.Select);
		default:
			return false;
		}
	}

	public Direction GetXdir()
	{
		if (HasX())
		{
			// With both Left and Right held, Left wins.
			return (!HasL()) ? Direction.Right : Direction.Left;
		}
		return Direction.None;
	}

	public Direction GetYdir()
	{
		if (HasY())
		{
			// With both Up and Down held, Up wins.
			return (!HasU()) ? Direction.Down : Direction.Up;
		}
		return Direction.None;
	}

	/// <summary>
	/// Every key in the frame must be present in this input, and any missing one fails the match.
	/// Left and Right require a new backward or forward press relative to facing, and other keys go
	/// through HasKey. A frame with no keys always matches.
	/// </summary>
	public bool ContainInputFrame(InputFrame frame)
	{
		foreach (InputKeyData key in frame.inputs)
		{
			switch (key.type)
			{
			case InputKey.Left:
				if (!HasBackwardKey(KeyState.OnPress))
				{
					return false;
				}
				continue;
			case InputKey.Right:
				if (!HasForwardKey(KeyState.OnPress))
				{
					return false;
				}
				continue;
			}
			if (!HasKey(key.type))
			{
				return false;
			}
		}
		return true;
	}

	public bool HasKey(InputKey key)
	{
		switch (key)
		{
		case InputKey.Up:
			return HasU();
		case InputKey.Down:
			return HasD();
		case InputKey.Left:
			return HasL();
		case InputKey.Right:
			return HasR();
		case InputKey.A:
		case InputKey.TurboA:
			// A and TurboA are interchangeable here, and a key that is pressed or held both count.
			return HasA(KeyState.OnPress) || HasA(KeyState.Stay);
		case InputKey.B:
		case InputKey.TurboB:
			return HasB(KeyState.OnPress) || HasB(KeyState.Stay);
		// Keys such as Start and Select fall here, so a frame that needs them never matches.
		default:
			return false;
		}
	}
}
