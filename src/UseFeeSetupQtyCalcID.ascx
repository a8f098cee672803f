<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebQtyCalcID" runat="server" Bind="FeeType.QuantityFormula.HandlerDisplayName" Method="OnFeeQtyCalcIDPopup" />
