<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseApplicationDetailsPopup" %>
<html><body><form runat="server">
<wx:Grid id="DetailTypeGrid" runat="server" SelectMethod="OnRowSelected" DoubleClickMethod="OnGridSelect">
  <wx:GridColumn id="intName" runat="server" Text="Key" Bind="InspectionDetailType.InspectionDetailTypeKey" Visible="false" />
  <wx:GridColumn id="gridColumn1" runat="server" Text="Description" Bind="InspectionDetailType.Description" />
  <wx:GridColumn id="gridColumn2" runat="server" Text="Page" Bind="InspectionDetailType.ClassName" />
  <wx:GridColumn id="gridColumn4" runat="server" Text="Condition" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
</wx:Grid>
<wx:NavigationBar id="PageNavBar" runat="server">
  <wx:Button id="NavBarSelectButton" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
</wx:NavigationBar>
</form></body></html>
