<?xml version="1.0" encoding="utf-8"?>
<!-- Execution times: a heading from Configuration's attributes, then a row per Testcase and a cell per child element. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:template match="/TestcaseCollection">
    <div>
      <h3><xsl:value-of select="Configuration/@DLL"/></h3>
      <p>Machine: <xsl:value-of select="Configuration/@Machine"/>; Time: <xsl:value-of select="Configuration/@Time"/>; Total time: <xsl:value-of select="Configuration/@TotalTimeInMinute"/> minutes</p>
      <table border="1">
        <tr>
          <xsl:for-each select="Testcases/Testcase[1]/*">
            <th><xsl:value-of select="name()"/></th>
          </xsl:for-each>
        </tr>
        <xsl:for-each select="Testcases/Testcase">
          <tr>
            <xsl:for-each select="*">
              <td><xsl:value-of select="."/></td>
            </xsl:for-each>
          </tr>
        </xsl:for-each>
      </table>
    </div>
  </xsl:template>
</xsl:stylesheet>
