<?xml version="1.0" encoding="utf-8"?>
<!-- Failed cases of one Rerun_*.xml: a table headed by the DLL's name, a row per Testcase and a cell per child element. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:template match="/TestcaseCollection">
    <div>
      <h3>Failures: <xsl:value-of select="Configuration/@DLL"/></h3>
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
