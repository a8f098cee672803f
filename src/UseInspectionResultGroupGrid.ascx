<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grInspectionResultGroupLink" runat="server" Bind="InspectionResultGroupLinkCollection" DataKey="InspectionResult.Code" DeleteMethod="OnDeleteInspectionResultGroupLink">
  <wx:GridColumn id="gcInspectionResult" runat="server" Text="Inspection Result" Bind="InspectionResult.Code" Method="OnInspectionResPopup" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="InspectionResult.Description" />
</wx:Grid>

