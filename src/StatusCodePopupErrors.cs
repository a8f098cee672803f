/*
 * Error codes and message texts for the status code popup applet, kept as constants in two
 * structs.
 */
namespace Welririx.CDR.Use
{
	public struct StatusCodeAppletError
	{
		public const int NOGROUPKEY = 1;
		public const int CANNOTDELETE = 2;
	}

	public struct StatusCodeAppletErrorMsg
	{
		public const string NOGROUPKEY = "No group key was found for the Duplicate Per Status Code node.";
		public const string STATUSCODELEN = "Status code length exceeds maximum length of 10.";
		public const string STATUSCODEDUP = "Status Code already exists";
	}
}
