<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseFeeGroup" %>
<html><body><form runat="server">
<wx:EditBox id="ebFeeGroup" runat="server" Bind="FeeGroup.Code" Required="true" />
<wx:EditBox id="ebDescription" runat="server" Bind="FeeGroup.Description" />
<wx:NavigationBar id="nbFeeGroup" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveFeeGroup" />
</wx:NavigationBar>
</form></body></html>
