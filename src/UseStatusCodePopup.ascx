<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:GroupBox id="gbSearch" runat="server" Text="Search">
  <wx:EditBox id="ebCode" runat="server" Bind="StatusCodeLink.StatusCode.Code" />
  <wx:CheckBox id="cbEffectiveOnly" runat="server" Checked="true" />
</wx:GroupBox>
<wx:Grid id="gStatusCodes" runat="server" Bind="StatusCodeLinks" Moniker="Welririx.CDR.Use.StatusCodeLinkCollection" DataKey="StatusCode.Code" SelectMethod="OnSelect">
  <wx:GridColumn id="gcCode" runat="server" Text="Status Code" Bind="StatusCodeLink.StatusCode.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="StatusCodeLink.StatusCode.Description" />
  <wx:GridColumn id="gcEffectiveDate" runat="server" Text="Effective" Bind="StatusCodeLink.StatusCode.EffectiveDate" />
  <wx:GridColumn id="gcExpireDate" runat="server" Text="Expires" Bind="StatusCodeLink.StatusCode.ExpireDate" />
</wx:Grid>
<wx:NavigationBar id="nbStatusCodes" runat="server">
  <wx:Button id="btnSearch" runat="server" Text="Search" PredefinedType="Search" Method="OnSearch" />
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
