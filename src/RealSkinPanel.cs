/*
 * Declares a panel type that adds nothing to its Panel base.
 */
using Dralavel;

public class RealSkinPanel : Panel
{
}
