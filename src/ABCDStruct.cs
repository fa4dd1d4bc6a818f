/// <summary>
/// Groups four unsigned 32-bit words into one mutable value type.
/// </summary>
internal struct ABCDStruct {
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
