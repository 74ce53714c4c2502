/// <summary>
/// Member names double as ghost-resource suffixes ("ghost_Classic_level01_Gold").
/// </summary>
public enum SinglePlayerChallangeType
{
	Bronze,
	Silver,
	Gold
}
