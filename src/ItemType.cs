/// <summary>
/// The room an item belongs to; each has its own shop list.
/// </summary>
public enum ItemType {
	Bed,
	LivingRoom,
	Kitchen,
	Bathroom,
	Others
}
