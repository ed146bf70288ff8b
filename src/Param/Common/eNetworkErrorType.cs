namespace Param.Common
{
	public enum eNetworkErrorType
	{
		/// <summary>
		/// Zero is Invalid, so an unset value matches no handling.
		/// </summary>
		Invalid = 0,
		CancelOK_GotoTitle,
		CancelOK_Stay,
		CancelNG_ForceRetry,
		CancelNG_GotoTitle,
		SimpleDialog,
		SP,
	}
}
