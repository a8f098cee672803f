using Welririx.Core;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Child applet that edits one review detail type (see UseCheckTypeDetailApplet); the access
	/// groups of its detail types lie under "CDR/Use/Application Types/&lt;type&gt;/Review Detail".
	/// </summary>
	public class UseReviewDetailApplet : UseCheckTypeDetailApplet
	{
		protected override string Kind { get { return "Review"; } }

		protected override int SourceAccessGroupKey { get { return 3180; } }

		protected override int[] FormulaAccessIds { get { return new int[] { 6826, 6827, 6828 }; } }

		/// <summary>
		/// Creates the access group of a review detail type (the Process Manager calls it for the detail
		/// types of a cloned application type).
		/// </summary>
		public Result CreateReviewDetailTypeAccessGroup(IReviewDetailType detailType)
		{
			return CreateDetailTypeAccessGroup((ICheckTypeDetail)detailType);
		}
	}
}
