<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseProcessManagerAllCheckTypesPopup" %>
<html><body><form runat="server">
<wx:Grid id="gAllCheckTypes" runat="server" Bind="CheckTypes" DataKey="ConditionTypeKey" SelectMethod="OnSelect">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ConditionType.ConditionTypeKey" Visible="false" />
  <wx:GridColumn id="gcCode" runat="server" Text="Code" Bind="ConditionType.Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="ConditionType.Description" />
</wx:Grid>
<wx:NavigationBar id="nbAllCheckType" runat="server">
  <wx:Button id="btnSelect" runat="server" Text="Select" PredefinedType="Select" Method="OnSelect" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnCancel" />
</wx:NavigationBar>
</form></body></html>
