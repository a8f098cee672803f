<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gCheckTypeInspection" runat="server" Bind="ProcessStateStatusCheck.ProcessStateInspStatusChecks" DataKey="ProcessStateInspectionStatusCheckKey" DeleteMethod="OnCheckTypeGridDelete">
  <wx:GridColumn id="gcInspectionTypeKey" runat="server" Text="Inspection Type Key" Bind="InspectionType.InspectionTypeKey" Visible="false" />
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ProcessStateInspectionStatusCheckKey" Visible="false" />
  <wx:GridColumn id="gcInspectionType" runat="server" Text="Inspection Type" Bind="InspectionType.Code" Method="OnUseProcessStateCheckTypesPopup" />
  <wx:GridColumn id="gcInspectionResult" runat="server" Text="Inspection Result" Bind="InspectionResult.Code" />
</wx:Grid>
