/*
 * Contract for configuration UI elements that hold a string caption and a string value.
 */
namespace JalriVex.UI.Config {
    public interface IConfigElement {
        string Caption { get; set; }
        string Value { get; set; }
    }
}
