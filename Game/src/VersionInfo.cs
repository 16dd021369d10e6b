
/// <summary>
/// Build information. BinaryVersion is looked up in the server's version.cfg as the element
/// client_{BinaryVersion}; BuildNumber goes with the user-properties request.
/// </summary>
public static class VersionInfo {

	public const string BinaryVersion = "1.0.0";
	public const string BuildNumber = "1";
}
