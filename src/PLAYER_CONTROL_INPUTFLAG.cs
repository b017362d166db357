/*
 * The kind of a player input value (PlayerInputValue.Type): what the float/int value carries.
 */
public enum PLAYER_CONTROL_INPUTFLAG
{
	PCI_NONE = 0,
	PCI_MOVE,
	PCI_ROTATE,
	PCI_ATTACK,
	PCI_SKILL,
	PCI_JUMP,
	PCI_ROLL,
	PCI_GATHER,
}
