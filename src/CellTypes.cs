/// <summary>
/// Grid comes first: a cell that is neither bank nor entry keeps the default type, and only Grid
/// cells look for merges.
/// </summary>
public enum CellTypes
{
	Grid,
	EntryCell,
	BankCell
}
