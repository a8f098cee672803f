<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grWorkTypeGroupLink" runat="server" Bind="WorkTypeGroupLinkCollection" DataKey="WorkType.Code" DeleteMethod="OnDeleteWorkTypeGroupLink">
  <wx:GridColumn id="gcWorkType" runat="server" Text="Work Type" Bind="WorkType.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="WorkType.Description" />
</wx:Grid>

