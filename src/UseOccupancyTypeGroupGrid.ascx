<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="grOccupancyTypeGroupLink" runat="server" Bind="OccupancyTypeGroupLinkCollection" DataKey="OccupancyType.Code" DeleteMethod="OnDeleteOccupancyTypeGroupLink">
  <wx:GridColumn id="gcOccupancyType" runat="server" Text="Occupancy Type" Bind="OccupancyType.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="OccupancyType.Description" />
</wx:Grid>

