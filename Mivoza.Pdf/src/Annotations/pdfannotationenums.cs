using System.Linq;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents rich media annotation activation condition.
	/// </summary>
	public enum PdfRichMediaActivationCondition
	{
		/// <summary>
		/// Activated by an explicit user action, such as a mouse click.
		/// </summary>
		ExplicitActivation,

		/// <summary>
		/// Annotation is instantiated when the page containing it is opened.
		/// </summary>
		PageOpen,

		/// <summary>
		/// Annotation is instantiated when the page containing the annotation becomes visible.
		/// </summary>
		PageVisible
	}

	/// <summary>
	/// Represents rich media annotation deactivation condition.
	/// </summary>
	public enum PdfRichMediaDeactivationCondition
	{
		/// <summary>
		/// The instance is deactivated when some user interface element is clicked, such as a "Close" button.
		/// </summary>
		ExplicitDeactivation,

		/// <summary>
		/// The instance is deactivated when the page containing it is closed.
		/// </summary>
		PageClose,

		/// <summary>
		/// The instance is deactivated when the page containing the annotation becomes not visible.
		/// </summary>
		PageInvisible
	}

	/// <summary>
	/// Represents pre-defined rich media types.
	/// </summary>
	public enum PdfRichMediaType
	{
		/// <summary>
		/// 3D object.
		/// </summary>
		ThreeD,

		/// <summary>
		/// Flash object.
		/// </summary>
		Flash,

		/// <summary>
		/// Sound object.
		/// </summary>
		Sound,

		/// <summary>
		/// Video object.
		/// </summary>
		Video,

		/// <summary>
		/// Unknown rich media type.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Represents 3D annotation lighting style.
	/// </summary>
	public enum Pdf3DLightingStyle
	{
		/// <summary>
		/// Use lighting scheme defined by the 3D Artwork.
		/// </summary>
		Artwork,

		/// <summary>
		/// Use the renderer's built-in default lighting scheme.
		/// </summary>
		None,

		/// <summary>
		/// White.
		/// </summary>
		White,

		/// <summary>
		/// Day.
		/// </summary>
		Day,

		/// <summary>
		/// Night.
		/// </summary>
		Night,

		/// <summary>
		/// Hard.
		/// </summary>
		Hard,

		/// <summary>
		/// Primary.
		/// </summary>
		Primary,

		/// <summary>
		/// Blue.
		/// </summary>
		Blue,

		/// <summary>
		/// Red.
		/// </summary>
		Red,

		/// <summary>
		/// Cube.
		/// </summary>
		Cube,

		/// <summary>
		/// CAD.
		/// </summary>
		CAD,

		/// <summary>
		/// Headlamp.
		/// </summary>
		Headlamp
	}

	/// <summary>
	/// Represents 3D annotation animation style.
	/// </summary>
	public enum Pdf3DAnimationStyle
	{
		/// <summary>
		/// No animation.
		/// </summary>
		None,

		/// <summary>
		/// Animation runs from the start frame to the end frame and then restarts from the start frame repeatedly.
		/// </summary>
		Linear,

		/// <summary>
		/// Animation runs back and forth between the play start and play end frames repeatedly.
		/// </summary>
		Oscillating
	}

	/// <summary>
	/// Represents 3D activation mode.
	/// </summary>
	public enum Pdf3DActivationMode
	{
		/// <summary>
		/// The 3D animation is activated when the page containing it is opened.
		/// </summary>
		PageOpen,

		/// <summary>
		/// The 3D animation is activated when the page is made visible.
		/// </summary>
		PageVisible,

		/// <summary>
		/// The 3D animation is activated when the user explicitly activates it, i.e., when the user clicks the 3D animation.
		/// </summary>
		ExplicitActivation
	}

	/// <summary>
	/// Represents 3D annotation activation state.
	/// </summary>
	public enum Pdf3DActivationState
	{
		/// <summary>
		/// Annotation is instantiated, but not visible to the user. The 3D animation is initialized but rendering is not begun.
		/// </summary>
		Instantiated,

		/// <summary>
		/// Annotation is instantiated and visible to the user. The 3D animation is rendered.
		/// </summary>
		Live
	}

	/// <summary>
	/// Represents 3D deactivation mode.
	/// </summary>
	public enum Pdf3DDeactivationMode
	{
		/// <summary>
		/// The 3D animation is deactivated when the page containing it is closed.
		/// </summary>
		PageClose,

		/// <summary>
		/// The 3D animation is deactivated when the page is made not visible.
		/// </summary>
		PageInvisible,

		/// <summary>
		/// The 3D animation is deactivated when a "close" button user interface element is clicked.
		/// </summary>
		ExplicitDeactivation
	}

	/// <summary>
	/// Represents 3D annotation deactivation state.
	/// </summary>
	public enum Pdf3DDeactivationState
	{
		/// <summary>
		/// Annotation is in the "uninstantiated" state, in which it is not even initialized.
		/// </summary>
		Uninstantiated,

		/// <summary>
		/// Annotation is instantiated, but not visible to the user. The 3D animation is initialized but rendering is not begun.
		/// </summary>
		Instantiated,

		/// <summary>
		/// Annotation is instantiated and visible to the user. The 3D animation is rendered.
		/// </summary>
		Live
	}

	/// <summary>
	/// Represents 3D view projection clipping style.
	/// </summary>
	public enum Pdf3DProjectionClippingStyle
	{
		/// <summary>
		/// Use specified values for the near and far clipping planes.
		/// </summary>
		ExplicitNearFar,

		/// <summary>
		/// Use based on bounding volume and camera position settings, but may change based on specific geometry.
		/// </summary>
		AutomaticNearFar
	}

	/// <summary>
	/// Represents 3D view projection type.
	/// </summary>
	public enum Pdf3DProjectionType
	{
		/// <summary>
		/// In an orthographic projection, the perspective is removed from the view. Orthographic projection has no visual perspective, meaning that objects drawn with an orthographic projection are the same size in the distance as they are close up.
		/// </summary>
		Orthographic,

		/// <summary>
		/// Perspective projection. Add distances between objects in a scene by interpreting the depth of the scene.
		/// </summary>
		Perspective
	}

	/// <summary>
	/// Represents 3D orthographic view scale strategies.
	/// </summary>
	public enum Pdf3DProjectionOrthoScaleStrategy
	{
		/// <summary>
		/// Width.
		/// </summary>
		Width,

		/// <summary>
		/// Height.
		/// </summary>
		Height,

		/// <summary>
		/// Min.
		/// </summary>
		Min,

		/// <summary>
		/// Max.
		/// </summary>
		Max,

		/// <summary>
		/// Absolute.
		/// </summary>
		Absolute
	}

	/// <summary>
	/// Represents 3D rendering mode.
	/// </summary>
	public enum Pdf3DRenderingMode
	{
		/// <summary>
		/// Solid.
		/// </summary>
		Solid,

		/// <summary>
		/// Solid wireframe.
		/// </summary>
		SolidWireframe,

		/// <summary>
		/// Transparent.
		/// </summary>
		Transparent,

		/// <summary>
		/// Transparent wireframe.
		/// </summary>
		TransparentWireframe,

		/// <summary>
		/// Bounding box.
		/// </summary>
		BoundingBox,

		/// <summary>
		/// Transparent bounding box.
		/// </summary>
		TransparentBoundingBox,

		/// <summary>
		/// Transparent bounding box outline.
		/// </summary>
		TransparentBoundingBoxOutline,

		/// <summary>
		/// Wireframe.
		/// </summary>
		Wireframe,

		/// <summary>
		/// Shaded wireframe.
		/// </summary>
		ShadedWireframe,

		/// <summary>
		/// Hidden wireframe.
		/// </summary>
		HiddenWireframe,

		/// <summary>
		/// Vertices.
		/// </summary>
		Vertices,

		/// <summary>
		/// Shaded vertices.
		/// </summary>
		ShadedVertices,

		/// <summary>
		/// Illustration.
		/// </summary>
		Illustration,

		/// <summary>
		/// Solid outline.
		/// </summary>
		SolidOutline,

		/// <summary>
		/// Shaded illustration.
		/// </summary>
		ShadedIllustration
	}

	/// <summary>
	/// Defines possible annotation types.
	/// </summary>
	public enum PdfAnnotationType
	{
		/// <summary>
		/// Unknown annotation type.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Text annotation.
		/// </summary>
		Text,

		/// <summary>
		/// Free text annotation.
		/// </summary>
		FreeText,

		/// <summary>
		/// Rubber stamp annotation.
		/// </summary>
		RubberStamp,

		/// <summary>
		/// File attachment annotation.
		/// </summary>
		FileAttachment,

		/// <summary>
		/// Square annotation.
		/// </summary>
		Square,

		/// <summary>
		/// Ellipse annotation.
		/// </summary>
		Circle,

		/// <summary>
		/// Line annotataion.
		/// </summary>
		Line,

		/// <summary>
		/// Link annotation.
		/// </summary>
		Link,

		/// <summary>
		/// Ink annotation.
		/// </summary>
		Ink,

		/// <summary>
		/// Text markup annotation.
		/// </summary>
		TextMarkup,

		/// <summary>
		/// Widget annotation.
		/// </summary>
		Widget,

		/// <summary>
		/// 3D annotation.
		/// </summary>
		_3D,

		/// <summary>
		/// Screen annotation.
		/// </summary>
		Screen,

		/// <summary>
		/// Rich media annotation. PDF 1.7
		/// </summary>
		RichMedia,

		/// <summary>
		/// Polyline annotation. PDF 1.5
		/// </summary>
		Polyline,
		
		/// <summary>
		/// Polygon annotation. PDF 1.5
		/// </summary>
		Polygon,

		/// <summary>
		/// Sound annotation.
		/// </summary>
		Sound,

		/// <summary>
		/// Redaction annotation. PDF 1.7
		/// </summary>
		Redaction
	}

	/// <summary>
	/// Represents line annotation line end symbol.
	/// </summary>
	public enum PdfLineEndSymbol
	{
		/// <summary>
		/// Circle.
		/// </summary>
		Circle,

		/// <summary>
		///  Open arrow.
		/// </summary>
		OpenArrow,

		/// <summary>
		/// Closed arrow.
		/// </summary>
		ClosedArrow,

		/// <summary>
		/// None.
		/// </summary>
		None
	}

	/// <summary>
	/// Represents link annotation highlighting style.
	/// </summary>
	public enum PdfLinkAnnotationHighlightStyle
	{
		/// <summary>
		/// No highlighting. PDF 1.2
		/// </summary>
		None,

		/// <summary>
		/// Invert rectangle's border colors. PDF 1.2
		/// </summary>
		Invert,

		/// <summary>
		/// Invert annotation's border color. PDF 1.5
		/// </summary>
		Outline,

		/// <summary>
		/// Press down on appearance stream's down appearance. PDF 1.5
		/// </summary>
		Push
	}
}
