public enum KeyBindMappingType {
	None,
	Keyboard1,
	Keyboard2,
	/// <summary>
	/// Chords use a pair of modifier slots in addition to the two keyboard slots.
	/// </summary>
	KeyboardModifier1, //for # key chords - this one, for the #, is the "1" key
	KeyboardModifier2, //for # key chords - this one, for the #, is the "2" key
	Mouse,
	JoystickOrAxis

}
