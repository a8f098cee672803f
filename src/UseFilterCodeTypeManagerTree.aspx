<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:Tree id="trFilterGroupTree" runat="server" SelectMethod="LoadGrid" ExpandMethod="MakeTree" />
<wx:UserControlContainer id="uccFilterCodeType" runat="server" />
<wx:NavigationBar id="nbFilterGroups" runat="server">
  <wx:Button id="btnClose" runat="server" Text="Close" PredefinedType="Close" Method="OnFilterSetupClosed" />
</wx:NavigationBar>
</form></body></html>
