<?xml version="1.0" encoding="utf-8"?>
<!-- Report summary: the subject as a heading, the general values, the line items of each result file and the BVT features. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:template match="/summary">
    <div>
      <h2><xsl:value-of select="general/mailSubject"/></h2>
      <table border="1">
        <tr><td>BizOpsTools1 box</td><td><xsl:value-of select="general/bizopstools1box"/></td></tr>
        <tr><td>Test results</td><td><xsl:value-of select="general/testresultlink"/></td></tr>
        <tr><td>Passed</td><td><xsl:value-of select="general/pass"/></td></tr>
        <tr><td>Total</td><td><xsl:value-of select="general/total"/></td></tr>
        <tr><td>Status</td><td><xsl:value-of select="general/status"/></td></tr>
      </table>
      <h3>Results</h3>
      <table border="1">
        <tr><th>DLL</th><th>Total</th><th>Pass</th><th>Fail</th><th>Status</th></tr>
        <xsl:for-each select="total/lineitem">
          <tr><td><xsl:value-of select="dll"/></td><td><xsl:value-of select="total"/></td><td><xsl:value-of select="pass"/></td><td><xsl:value-of select="fail"/></td><td><xsl:value-of select="status"/></td></tr>
        </xsl:for-each>
      </table>
      <h3>BVT</h3>
      <table border="1">
        <tr><th>DLL</th><th>Feature</th><th>Pass</th><th>Fail</th></tr>
        <xsl:for-each select="bvt/Feature">
          <tr><td><xsl:value-of select="@dll"/></td><td><xsl:value-of select="."/></td><td><xsl:value-of select="@pass"/></td><td><xsl:value-of select="@fail"/></td></tr>
        </xsl:for-each>
      </table>
    </div>
  </xsl:template>
</xsl:stylesheet>
