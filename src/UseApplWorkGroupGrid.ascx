<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grApplWorkGroupLink" runat="server" Bind="ApplWorkGroupLinkCollection" DataKey="ApplWorkGroup.FilterGroupKey" DeleteMethod="OnDeleteApplWorkGroupLink">
  <wx:GridColumn id="gcApplType" runat="server" Text="Work Group" Bind="ApplWorkGroup.Name" Method="OnWorkGroupPopup" />
</wx:Grid>

