<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebInspectionQtyCalcID" runat="server" Bind="FeeType.QuantityFormula.HandlerDisplayName" Method="OnFeeInspectionQtyCalcIDPopup" />
