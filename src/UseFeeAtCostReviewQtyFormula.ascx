<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebReviewQtyCalcID" runat="server" Bind="FeeType.QuantityFormula.HandlerDisplayName" Method="OnFeeReviewQtyCalcIDPopup" />
