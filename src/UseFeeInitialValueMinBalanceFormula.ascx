<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebMinBalanceCalcID" runat="server" Bind="FeeType.MinimumBalanceFormula.HandlerDisplayName" Method="OnFeeMinBalanceValueCalcIDPopup" />
