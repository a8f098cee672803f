<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDetailsPopup" %>
<html><body><form runat="server">
<wx:Grid id="DetailTypeGrid" runat="server" SelectMethod="OnRowSelected" DoubleClickMethod="OnGridSelect">
  <wx:GridColumn id="intName" runat="server" Text="Key" Bind="ReviewDetailType.ReviewDetailTypeKey" Visible="false" />
  <wx:GridColumn id="gridColumn1" runat="server" Text="Description" Bind="ReviewDetailType.Description" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Page" Bind="ReviewDetailType.ClassName" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Condition" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" />
</wx:Grid>
<wx:NavigationBar id="PageNavBar" runat="server">
  <wx:Button id="NavBarSelectButton" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
</wx:NavigationBar>
</form></body></html>
