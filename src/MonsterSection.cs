/// <summary>
/// The map section a monster lives in; Legend monsters appear in every section.
/// </summary>
public enum MonsterSection {
	Forest,
	Lake,
	Legend
}
