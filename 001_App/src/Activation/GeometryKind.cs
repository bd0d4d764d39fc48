/*
 * Three geometry kinds, with None as the default zero value.
 */
namespace Activation {
	public enum GeometryKind {
		None,
		TreeD,
		Plane,
	}
}
