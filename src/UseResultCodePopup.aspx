<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:EditBox id="ebCode" runat="server" />
<wx:Grid id="gResults" runat="server" Bind="Results" DataKey="Code" SelectMethod="OnSelect">
  <wx:GridColumn id="gcCode" runat="server" Text="Code" Bind="Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="Description" />
</wx:Grid>
<wx:NavigationBar id="nbResults" runat="server">
  <wx:Button id="btnSearch" runat="server" Text="Search" PredefinedType="Search" Method="OnSearch" />
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form></body></html>
