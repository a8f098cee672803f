<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:RadioButtonArray id="rbaUseDetail1" runat="server">
  <wx:DropDownItem runat="server" Text="Create a new page" Value="1" />
  <wx:DropDownItem runat="server" Text="Edit the selected page" Value="2" />
  <wx:DropDownItem runat="server" Text="Select an existing page" Value="3" />
  <wx:DropDownItem runat="server" Text="Remove the selected page" Value="4" />
</wx:RadioButtonArray>
<wx:NavigationBar id="nbUseDetail1" runat="server">
  <wx:Button id="btnNext" runat="server" Text="Next" PredefinedType="Next" Method="OnNext" />
</wx:NavigationBar>
</form></body></html>
