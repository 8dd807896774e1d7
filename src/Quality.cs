/*
 * Quality levels for shadows and ambient occlusion; Disabled is zero.
 */
namespace Robo {
    public enum Quality {
        Disabled,
        Low,
        Medium,
        High
    }
}
