<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:Tree id="trProcessManagerTree" runat="server" SelectMethod="DisplayNodeGrid" ExpandMethod="LoadChildNodes">
  <wx:TreeNode id="treeNodeApplicationTypes" runat="server" Text="Application Types">
    <wx:MenuItem runat="server" Text="Create Application Type" Method="OnCreateApplicationType" ViewAccessId="6799" />
    <wx:MenuItem runat="server" Text="Create Category" Method="OnAddCategory" ViewAccessId="6807" />
  </wx:TreeNode>
  <wx:TreeNode id="treeNodeFeeSchedules" runat="server" Text="Fee Groups">
    <wx:MenuItem runat="server" Text="Create Fee Group" Method="OnAddFeeGroup" ViewAccessId="6851" />
  </wx:TreeNode>
</wx:Tree>
<wx:UserControlContainer id="uccTypes" runat="server" />
<wx:NavigationBar id="nbProcessManager" runat="server">
  <wx:Button id="btnClose" runat="server" Text="Close" PredefinedType="Close" Method="OnValidate" />
</wx:NavigationBar>
</form></body></html>
