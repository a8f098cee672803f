<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebValueCalcID" runat="server" Bind="FeeType.ValueFormula.HandlerDisplayName" Method="OnFeeValueCalcIDPopup" />
