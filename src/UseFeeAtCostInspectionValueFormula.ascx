<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebInspectionValueCalcID" runat="server" Bind="FeeType.ValueFormula.HandlerDisplayName" Method="OnFeeInspectionValueCalcIDPopup" />
