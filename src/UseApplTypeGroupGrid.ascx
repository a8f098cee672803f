<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grApplTypeGroupLink" runat="server" Bind="ApplTypeGroupLinkCollection" DataKey="ApplicationType.ApplicationTypeKey" DeleteMethod="OnDeleteApplTypeGroupLink">
  <wx:GridColumn id="gcApplType" runat="server" Text="Application Type" Bind="ApplicationType.ApplicationType" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="ApplicationType.Description" />
</wx:Grid>

