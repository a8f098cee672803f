<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:Grid id="gApplications" runat="server" Bind="ApplicationTypes" DataKey="ApplicationType" SelectMethod="OnSelect">
  <wx:GridColumn id="gcCode" runat="server" Text="Application Type" Bind="ApplicationType" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="Description" />
</wx:Grid>
<wx:NavigationBar id="nbApplications" runat="server">
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form></body></html>
