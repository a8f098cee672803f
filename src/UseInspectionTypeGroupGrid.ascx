<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grInspectionTypeGroupLink" runat="server" Bind="InspectionTypeGroupLinkCollection" DataKey="InspectionType.InspectionTypeKey" DeleteMethod="OnDeleteInspectionTypeGroupLink">
  <wx:GridColumn id="gcInspectionTypeKey" runat="server" Text="Key" Bind="InspectionType.InspectionTypeKey" Visible="false" />
  <wx:GridColumn id="gcInspectionType" runat="server" Text="Inspection Type" Bind="InspectionType.Code" />
  <wx:GridColumn id="gcApplicationType" runat="server" Text="Application Type" Bind="InspectionType.ApplicationType.ApplicationType" />
</wx:Grid>
<wx:NavigationBar id="nbInspectionTypes" runat="server">
  <wx:Button id="btnAdd" runat="server" Text="Add" PredefinedType="Add" Method="OnInspectionTypePopup" />
</wx:NavigationBar>
