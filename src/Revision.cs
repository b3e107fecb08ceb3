/// <summary>
/// ビルドのリビジョン. Filled in by the build; empty hides the revision label.
/// </summary>
public static class Revision
{
	public static readonly string version = string.Empty;
}
