<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gStatusCodes" runat="server" Bind="ApplType.StatusCodes" DataKey="StatusCode.Code" AddMethod="OnAddStatusCode" DeleteMethod="OnDeleteStatusCode">
  <wx:GridColumn id="gcCode" runat="server" Text="Status Code" Bind="StatusCode.Code" Method="OnStatusCodePopup" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="StatusCode.Description" />
</wx:Grid>
