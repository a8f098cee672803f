<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebReviewValueCalcID" runat="server" Bind="FeeType.ValueFormula.HandlerDisplayName" Method="OnFeeReviewValueCalcIDPopup" />
