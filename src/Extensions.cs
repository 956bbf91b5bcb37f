/// <summary>
/// Imported by many scripts; it declares nothing they use.
/// </summary>
namespace Extensions {
}
