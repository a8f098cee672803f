using Welririx.Core;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Child applet that edits one inspection detail type (see UseCheckTypeDetailApplet); the access
	/// groups of its detail types lie under "CDR/Use/Application Types/&lt;type&gt;/Inspection Detail".
	/// </summary>
	public class UseInspectionDetailApplet : UseCheckTypeDetailApplet
	{
		protected override string Kind { get { return "Inspection"; } }

		protected override int SourceAccessGroupKey { get { return 3178; } }

		protected override int[] FormulaAccessIds { get { return new int[] { 6835, 6836, 6837 }; } }

		/// <summary>
		/// Creates the access group of an inspection detail type (the Process Manager calls it for the
		/// detail types of a cloned application type).
		/// </summary>
		public Result CreateInspectionDetailTypeAccessGroup(IInspectionDetailType detailType)
		{
			return CreateDetailTypeAccessGroup((ICheckTypeDetail)detailType);
		}
	}
}
