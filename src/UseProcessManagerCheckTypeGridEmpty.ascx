<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Label id="lblCheckTypes" runat="server" Text="Select a milestone in the tree." />
