/*
 * Exposes a chosen subset of UnityEngine KeyCode values as named constants, so that input code can
 * refer to keys through one class. Because each member is a const, its value is copied into the
 * calling code at compile time, so changing one means rebuilding every assembly that uses it.
 */
using UnityEngine;

public static class KeyConstant
{
	/// <summary>
	/// Maps straight to KeyCode.None and can be used where no key is bound.
	/// </summary>
	public const KeyCode None = KeyCode.None;

	public const KeyCode Escape = KeyCode.Escape;

	public const KeyCode UpArrow = KeyCode.UpArrow;

	public const KeyCode LeftArrow = KeyCode.LeftArrow;

	public const KeyCode RightArrow = KeyCode.RightArrow;

	public const KeyCode DownArrow = KeyCode.DownArrow;

	public const KeyCode Return = KeyCode.Return;

	public const KeyCode Space = KeyCode.Space;

	public const KeyCode Tab = KeyCode.Tab;

	public const KeyCode SysReq = KeyCode.SysReq;

	public const KeyCode BackQuote = KeyCode.BackQuote;

	public const KeyCode LeftShift = KeyCode.LeftShift;

	public const KeyCode RightShift = KeyCode.RightShift;

	public const KeyCode LeftControl = KeyCode.LeftControl;

	public const KeyCode LeftAlt = KeyCode.LeftAlt;

	/// <summary>
	/// The letter keys present are A through T, plus W and Z; U, V, X and Y have no constant here
	/// and each needs its own line before use.
	/// </summary>
	public const KeyCode A = KeyCode.A;

	public const KeyCode B = KeyCode.B;

	public const KeyCode C = KeyCode.C;

	public const KeyCode D = KeyCode.D;

	public const KeyCode E = KeyCode.E;

	public const KeyCode F = KeyCode.F;

	public const KeyCode G = KeyCode.G;

	public const KeyCode H = KeyCode.H;

	public const KeyCode I = KeyCode.I;

	public const KeyCode J = KeyCode.J;

	public const KeyCode K = KeyCode.K;

	public const KeyCode L = KeyCode.L;

	public const KeyCode M = KeyCode.M;

	public const KeyCode N = KeyCode.N;

	public const KeyCode O = KeyCode.O;

	public const KeyCode P = KeyCode.P;

	public const KeyCode Q = KeyCode.Q;

	public const KeyCode R = KeyCode.R;

	public const KeyCode S = KeyCode.S;

	public const KeyCode T = KeyCode.T;

	public const KeyCode W = KeyCode.W;

	public const KeyCode Z = KeyCode.Z;

	/// <summary>
	/// Only F2, F4 and F6 through F10 are defined; F1, F3, F5 and keys above F10 are absent.
	/// </summary>
	public const KeyCode F2 = KeyCode.F2;

	public const KeyCode F4 = KeyCode.F4;

	public const KeyCode F6 = KeyCode.F6;

	public const KeyCode F7 = KeyCode.F7;

	public const KeyCode F8 = KeyCode.F8;

	public const KeyCode F9 = KeyCode.F9;

	public const KeyCode F10 = KeyCode.F10;

	public const KeyCode Alpha0 = KeyCode.Alpha0;

	public const KeyCode Alpha1 = KeyCode.Alpha1;

	public const KeyCode Alpha2 = KeyCode.Alpha2;

	public const KeyCode Alpha3 = KeyCode.Alpha3;

	public const KeyCode Alpha4 = KeyCode.Alpha4;

	public const KeyCode Alpha5 = KeyCode.Alpha5;

	public const KeyCode Alpha6 = KeyCode.Alpha6;

	public const KeyCode Alpha7 = KeyCode.Alpha7;

	public const KeyCode Alpha8 = KeyCode.Alpha8;

	public const KeyCode Alpha9 = KeyCode.Alpha9;

	/// <summary>
	/// Keypad coverage is limited to the plus key, 0 and 9.
	/// </summary>
	public const KeyCode KeypadPlus = KeyCode.KeypadPlus;

	public const KeyCode Keypad0 = KeyCode.Keypad0;

	public const KeyCode Keypad9 = KeyCode.Keypad9;
}
