/*
 * Hands out each fixed text of the machine wizard through parameterless static methods that return
 * the same string on every call, so the table keeps no state and can be called in any order. Most
 * values are pieces of .NET regular expressions rather than whole patterns. Several pieces open a
 * group or a lookbehind that only a later piece closes, so they must be joined in the order their
 * comments give before a Regex is built. The private constants Num, Br and NoMore are concatenated
 * into many pieces, so numbers, bracketed macro expressions and the end of a G or M number are
 * matched the same way everywhere. Entries mostly come in pairs of a display label and its
 * pattern, such as vlinjumpl and vlinjumpb.
 */
namespace BeldeNia
{
    /// <summary>
    /// String table of the machine wizard (ncMachine): entry names, address letters and the regular-expression
    /// pieces that NEW_Wizard_Lexer joins into the lexer of each dialect (Fanuc-style G-code and macro B, APT CL data)
    /// </summary> 
    public static class Program
    {
        public static class _StringTable
        {
            //Pieces shared by the values below
            const string Num = @"(?:[0-9]+\.?[0-9]*|\.[0-9]+)";
            /// <summary>
            /// Matches one square-bracketed macro expression with any nested brackets, using .NET
            /// balancing groups: each '[' pushes a capture on b and each ']' pops one, and
            /// (?(b)(?!)) fails while any '[' is still open. Example: [#1+[#2*2]] is one match up
            /// to its last ']', while [#1+[#2] cannot match from its first bracket, only as [#2].
            /// </summary>
            const string Br = @"\[(?>[^\[\]]+|\[(?<b>)|\](?<-b>))*(?(b)(?!))\]";
            /// <summary>
            /// Negative lookahead set after a number so that it cannot be the front of a longer
            /// one: 4 is taken in G4 X1 but not inside G41 or G4.5.
            /// </summary>
            const string NoMore = @"(?![0-9.])";

            //Machine and first offset table
            public static string NewMachine() { return "New machine"; }
            public static string Main() { return "Main"; }

            //Address letters (ReMap defaults: X Y Z I J K A B C F S, radius R, tool T) and the other letters
            public static string vx() { return "X"; }
            public static string vy() { return "Y"; }
            public static string vz() { return "Z"; }
            public static string vi() { return "I"; }
            public static string vj() { return "J"; }
            public static string vk() { return "K"; }
            public static string vA() { return "A"; }
            public static string vB() { return "B"; }
            public static string vC() { return "C"; }
            public static string vf() { return "F"; }
            public static string vs() { return "S"; }
            public static string vd() { return "R"; }
            public static string vr() { return "T"; }
            public static string vscale() { return "P"; }
            public static string vrep() { return "L"; }
            public static string vprofield() { return "M"; }
            public static string vljumpl() { return "G"; }

            //Pattern pieces: case-insensitive head, separator, guard around an address letter (not glued to a letter before it), values
            public static string vlinehead() { return "(?i)"; }
            public static string vsep() { return @"\s*"; }
            public static string vAx() { return "(?:(?<![A-Z])|(?![A-Z]))"; }
            public static string vEqL() { return "0*"; }
            /// <summary>
            /// Num takes digits with an optional dot and fraction, or a dot with digits, so 12,
            /// 12., 12.5 and .5 match but a lone dot does not; vvalue adds an optional sign, as in
            /// -.5.
            /// </summary>
            public static string vvalue() { return "[-+]?" + Num; }
            /// <summary>
            /// The exponent's digits are required, so 1.5E-3 and 2e4 match whole while from 2E only
            /// the 2 is taken.
            /// </summary>
            public static string vnum() { return "[-+]?" + Num + "(?:[Ee][-+]?[0-9]+)?"; }
            public static string vint() { return Num; }
            public static string vtoolvalue() { return "[0-9]+"; }
            /// <summary>
            /// The lookahead keeps a match from starting at a zero followed by another digit, so
            /// over 0100 a match can only start at the 1; a single 0 still matches.
            /// </summary>
            public static string vname() { return "(?!0[0-9])[0-9]+"; }
            public static string vtoolno() { return @"[0-9]+(?:\.[0-9]+)?"; }
            public static string vOn() { return "^"; }
            public static string vdiam() { return "0.5"; }
            public static string vdisambig() { return NoMore; }

            //Whole-line G0/G1/G2/G3 patterns (FastPattern): prefix + letters joined by vp + vN; values by vGl + letter + vGlm
            public static string vq() { return @"(?i)^\s*G0*0(?![0-9.])(?:\s*(?:"; }
            /// <summary>
            /// G0*1 accepts G1, G01 and G001, and the lookahead refuses G10 and G1.5; the open
            /// (?:\s*(?: is left for the address letters joined by vp and closed by vN.
            /// </summary>
            public static string vP() { return @"(?i)^\s*G0*1(?![0-9.])(?:\s*(?:"; }
            public static string vO() { return @"(?i)^\s*G0*2(?![0-9.])(?:\s*(?:"; }
            public static string vo() { return @"(?i)^\s*G0*3(?![0-9.])(?:\s*(?:"; }
            public static string vp() { return "|"; }
            /// <summary>
            /// Closes the letter alternation and needs a signed number after each letter, once or
            /// more, up to the end of the line: vq + X|Y|Z + vN matches G00 X10 Y-2.5, but not that
            /// line with F100 or a trailing remark added.
            /// </summary>
            public static string vN() { return @")\s*[-+]?" + Num + @")+\s*$"; }
            /// <summary>
            /// Opens a lookbehind that vGlm closes after the letter, so only the number is
            /// returned: vGl + X + vGlm over G1 X-12.5 Y3 returns -12.5.
            /// </summary>
            public static string vGl() { return "(?i)(?<="; }
            public static string vGlm() { return @"\s*)[-+]?" + Num; }
            public static string vuline() { return "FAST G1"; }
            public static string vcwline() { return "FAST G2"; }
            public static string vccwline() { return "FAST G3"; }
            public static string vrline() { return "FAST G0"; }

            //Bevel heads: tangent tracking (normal direction control G41.1/G42.1, cancel G40.1)
            public static string vstl() { return "G41.1/G42.1 TANGENT ON"; }
            /// <summary>
            /// Spaces and leading zeros after G are allowed, so G41.1, G042.1 and G 42.1 match;
            /// G41.12 and a plain G41 do not.
            /// </summary>
            public static string vsttl() { return @"(?i)G\s*0*4[12]\.1(?![0-9])"; }
            public static string vendl() { return "G40.1 TANGENT OFF"; }
            public static string vedtl() { return @"(?i)G\s*0*40\.1(?![0-9])"; }

            //Block number, comment, jumps that are not followed, tool call
            public static string vNline() { return "BLOCK NUMBER"; }
            /// <summary>
            /// The lookbehind skips an N glued to a letter before it, so N10 at the start of a
            /// block counts while the N inside RETURN does not; vNblock2 then takes the digits.
            /// </summary>
            public static string vNblock() { return "(?<![A-Z])N"; }
            public static string vNblock2() { return "[0-9]+"; }
            public static string vNDp() { return "[0-9]+"; }
            public static string vcomline() { return "COMMENT"; }
            /// <summary>
            /// Three alternatives: a parenthesised remark whose closing bracket is optional, so an
            /// unclosed one runs to the end of the line; a semicolon remark to the end of the line;
            /// and a line whose first non-blank character is %.
            /// </summary>
            public static string vcomblock() { return @"\([^)]*\)?|;.*|^\s*%.*"; }
            public static string vgotoline() { return "GOTOF/GOTOB JUMP"; }
            /// <summary>
            /// Needs B, F or C after GOTO, so GOTOF LOOP1 matches but GOTO 10 does not.
            /// </summary>
            public static string vgotoblock() { return @"GOTO[BFC]\s*\w*"; }
            public static string vtline() { return "TOOL CALL"; }
            public static string vtp() { return "TOOL"; }
            public static string vtblock2() { return "CALL"; }
            public static string vtblock3() { return "[0-9]+"; }
            public static string vtblock4() { return "[XYZ]?"; }
            public static string vtln() { return NoMore; }
            /// <summary>
            /// Only a lookbehind that takes no text, so a value piece must follow: vTTv +
            /// vtoolvalue over TOOL CALL 12 returns 12.
            /// </summary>
            public static string vTTv() { return @"(?i)(?<=CALL\s*)"; }

            //G functions: label (l) and number after the G (b)
            public static string vlinjumpl() { return "G1 LINEAR"; }
            public static string vlinjumpb() { return "1" + NoMore; }
            public static string vcwjumpl() { return "G2 CW"; }
            public static string vcwjumpb() { return "2" + NoMore; }
            public static string vccwjumpl() { return "G3 CCW"; }
            public static string vccwjumpb() { return "3" + NoMore; }
            public static string vrapidjumpl() { return "G0 RAPID"; }
            public static string vrapidjumpb() { return "0" + NoMore; }
            public static string vdwelljumpl() { return "G4 DWELL"; }
            public static string vdwelljumpb() { return "4" + NoMore; }
            public static string vabsxyzjumpl() { return "G90 ABSOLUTE"; }
            /// <summary>
            /// NoMore also refuses a dot, so 90 is not taken from the front of 90.1, which only
            /// vabsijkjumpb accepts; that one checks only for a following digit, so it refuses
            /// 90.15. The same split holds for 28 and 28.1 and for 92 and 92.1.
            /// </summary>
            public static string vabsxyzjumpb() { return "90" + NoMore; }
            public static string vincxyzjumpl() { return "G91 INCREMENTAL"; }
            public static string vincxyzjumpb() { return "91" + NoMore; }
            public static string vabsijkjumpl() { return "G90.1 ARC CENTER ABSOLUTE"; }
            public static string vabsijkjumpb() { return @"90\.1(?![0-9])"; }
            public static string vincijkjumpl() { return "G91.1 ARC CENTER INCREMENTAL"; }
            public static string vincijkjumpb() { return @"91\.1(?![0-9])"; }
            public static string vsetXYjumpl() { return "G17 PLANE XY"; }
            public static string vsetXYjumpb() { return "17" + NoMore; }
            public static string vsetXZjumpl() { return "G18 PLANE XZ"; }
            public static string vsetXZjumpb() { return "18" + NoMore; }
            public static string vsetYZjumpl() { return "G19 PLANE YZ"; }
            public static string vsetYZjumpb() { return "19" + NoMore; }
            public static string vsetside0jumpl() { return "G40 SIDE NONE"; }
            public static string vsetside0jumpb() { return "40" + NoMore; }
            public static string vsetside1jumpl() { return "G41 SIDE LEFT"; }
            public static string vsetside1jumpb() { return "41" + NoMore; }
            public static string vsetside2jumpl() { return "G42 SIDE RIGHT"; }
            public static string vsetside2jumpb() { return "42" + NoMore; }
            public static string vsethomejumpl() { return "G28.1 SET HOME"; }
            public static string vsethomejumpb() { return @"28\.1(?![0-9])"; }
            public static string vhomejumpl() { return "G28 HOME"; }
            public static string vhomejumpb() { return "28" + NoMore; }
            public static string vhomebyptjumpl() { return "G30 HOME BY POINT"; }
            public static string vhomebyptjumpb() { return "30" + NoMore; }
            public static string vsetrjumpl() { return "G92 SET REFERENCE"; }
            public static string vsetrjumpb() { return "92" + NoMore; }
            public static string vresetrjumpl() { return "G92.1 RESET REFERENCE"; }
            public static string vresetrjumpb() { return @"92\.1(?![0-9])"; }
            public static string vworkoffjumpl() { return "G52 WORK OFFSET"; }
            public static string vworkoffjumpb() { return "52" + NoMore; }
            public static string vmpmjumpl() { return "G53 MACHINE POSITION"; }
            public static string vmpmjumpb() { return "53" + NoMore; }
            public static string vdcyjumpl() { return "G73-G89 DRILL CYCLE"; }
            /// <summary>
            /// Matches 73, 74, 76 and 81 to 89; 80 is left out by 8[1-9] and goes to
            /// vdcyresetjumpb, and 75 and 77 to 79 are not taken.
            /// </summary>
            public static string vdcyjumpb() { return "(?:7[346]|8[1-9])" + NoMore; }
            public static string vdcyretjumpl() { return "G98 RETRACT INITIAL"; }
            public static string vdcyretjumpb() { return "98" + NoMore; }
            public static string vdcyretRjumpl() { return "G99 RETRACT R"; }
            public static string vdcyretRjumpb() { return "99" + NoMore; }
            public static string vdcyresetjumpl() { return "G80 CYCLE RESET"; }
            public static string vdcyresetjumpb() { return "80" + NoMore; }
            public static string vscalejumpl() { return "G51 SCALE"; }
            public static string vscalejumpb() { return "51" + NoMore; }
            public static string vresetscalejumpl() { return "G50 SCALE RESET"; }
            public static string vresetscalejumpb() { return "50" + NoMore; }
            public static string vrotatejumpl() { return "G68 ROTATE"; }
            public static string vrotatejumpb() { return "68" + NoMore; }
            public static string vresetrotatejumpl() { return "G69 ROTATE RESET"; }
            public static string vresetrotatejumpb() { return "69" + NoMore; }

            //Work offset tables G54..G59: table name voff + n, entry name voff + n + voff2, number voffb + n
            public static string voff() { return "G5"; }
            /// <summary>
            /// With n = 4 the pieces give the table G54, its entry G54 WORK OFFSET and the number
            /// 54.
            /// </summary>
            public static string voff2() { return " WORK OFFSET"; }
            public static string voffb() { return "5"; }

            //Subprograms: M98 P.. L.., M99, O.. ; other M and G functions
            public static string vsubcallline() { return "M98 SUB CALL"; }
            public static string vsubcallblock() { return "M"; }
            /// <summary>
            /// 0*98 lets 98, 098 and 0098 match after the M, and NoMore keeps 980 and 98.1 out;
            /// vsubexitblock2 does the same for 99.
            /// </summary>
            public static string vsubcallblock2() { return "0*98" + NoMore; }
            public static string vsubexitline() { return "M99 SUB END"; }
            public static string vsubexitblock() { return "M"; }
            public static string vsubexitblock2() { return "0*99" + NoMore; }
            public static string vsubsubline() { return "O SUB START"; }
            public static string vsubsubblock() { return "(?<![A-Z])O"; }
            public static string vsubsubblock2() { return "[0-9]+"; }
            public static string vmdtline() { return "M CODE"; }
            public static string vprjectline() { return "G CODE"; }

            //Macro B: G#, #n = expression, X#n / X[..], GOTO, IF, WHILE .. DO n, END n, G65 P.. arguments
            public static string vmacroline() { return "G# MACRO MOVE"; }
            public static string vmacroblock() { return "G"; }
            public static string vmacroexp() { return "(?:#[0-9]+|" + Br + ")"; }
            /// <summary>
            /// Returns only the operand after G: #10 from G#10, or [#1+1] from G [#1+1].
            /// </summary>
            public static string vmacrolinear() { return @"(?i)(?<=G\s*)(?:#[0-9]+|" + Br + ")"; }
            public static string vvarline() { return "#VARIABLE"; }
            public static string vvarblock() { return "#[0-9]+"; }
            public static string vvarblock2() { return "="; }
            public static string vExpression() { return @"(?:[^(;]*[^(;\s])?"; }
            public static string vvarname() { return "#[0-9]+"; }
            /// <summary>
            /// Starts after '=' on a non-blank and ends on a character that is neither blank, '('
            /// nor ';', so over #1 = #2 + 3 ;note it returns #2 + 3 with no blanks at either end.
            /// </summary>
            public static string vvarexpression() { return @"(?<==\s*)[^(;\s](?:[^(;]*[^(;\s])?"; }
            public static string vdEqq() { return "#"; }
            public static string vscaleeq() { return "P#"; }
            public static string vrepeq() { return "L#"; }
            public static string vAssign() { return "=?"; }
            public static string vAssignEnd() { return "[-+]?(?:#[0-9]+|" + Br + ")"; }
            /// <summary>
            /// vDw + letter + vDwBr + letter + vcDBr forms two lookbehind alternatives, one for a
            /// signed variable and one for a signed bracket, so with X it returns #5 from X#5 and
            /// -[#1*2] from X = -[#1*2].
            /// </summary>
            public static string vDw() { return "(?<="; }
            public static string vDwBr() { return @"\s*=?\s*)[-+]?#[0-9]+|(?<="; }
            public static string vcDBr() { return @"\s*=?\s*)[-+]?" + Br; }
            public static string vsubendline() { return "GOTO"; }
            public static string vsubendblock() { return "GOTO"; }
            public static string vsubendblock2() { return "(?:[0-9]+|#[0-9]+|" + Br + ")"; }
            /// <summary>
            /// Returns the jump target: 10 from GOTO 10, #3 from GOTO#3. An APT GOTO/1,2,3 gives
            /// nothing here because a slash follows, and vlineaptl matches it instead.
            /// </summary>
            public static string vsubend() { return @"(?i)(?<=GOTO\s*)(?:[0-9]+|#[0-9]+|" + Br + ")"; }
            public static string vifendline() { return "IF"; }
            public static string vifendblock() { return "IF"; }
            /// <summary>
            /// The IF condition is a Br bracket, so IF [#1 GT 0] THEN #2=1 takes [#1 GT 0];
            /// vifendblock3 lets THEN be present or missing.
            /// </summary>
            public static string vcondblock() { return Br; }
            public static string vifendblock3() { return "(?:THEN)?"; }
            public static string vconstate() { return Br; }
            public static string vwhilingendline() { return "WHILE"; }
            public static string vwhilingendblock() { return "WHILE"; }
            public static string vwhilingendblock2() { return "DO"; }
            public static string vwhileend() { return "[0-9]+"; }
            public static string vwhilfinendline() { return "END"; }
            public static string vwhilfinendblock() { return "END"; }
            public static string vcopyline() { return "G65 MACRO CALL"; }
            public static string vcopyblock() { return @"G\s*0*65" + NoMore; }
            public static string vcopyblock2() { return @"P\s*[0-9]+"; }
            /// <summary>
            /// Leading zeros fall into the lookbehind's 0*, and the lookahead stops a match at a
            /// zero followed by a digit, so P09010 returns 9010 and P0 returns 0.
            /// </summary>
            public static string vcopysubname() { return @"(?i)(?<=P\s*0*)(?!0[0-9])[0-9]+"; }
            /// <summary>
            /// The lookbehind needs the letter not to be glued to a letter before it, then takes a
            /// signed variable, bracket or number: vvarargequal + A + vDw2v over G65 P9010 A1.5 B#3
            /// returns 1.5.
            /// </summary>
            public static string vvarargequal() { return "(?i)(?<=(?<![A-Z])"; }
            public static string vDw2v() { return @"\s*)[-+]?(?:#[0-9]+|" + Br + "|" + Num + ")"; }
            //G65 argument letters beside the address letters, and the local variable each one sets (A B C D E F H I J K L M Q R S T U V W X Y Z)
            public static string vcopyvar1() { return "D"; }
            public static string vcopyvar2() { return "E"; }
            public static string vcopyvar3() { return "H"; }
            public static string vcopyvar4() { return "Q"; }
            public static string vcopyvar5() { return "U"; }
            public static string vcopyvar6() { return "V"; }
            public static string vcopyvar7() { return "W"; }
            /// <summary>
            /// Taken in the order of the letter list above, A, B and C set #1 to #3, D, E, F and H
            /// set #7, #8, #9 and #11, I, J and K go back to #4 to #6, then L and M set #12 and #13
            /// and Q to Z set #17 to #26, so #10 and #14 to #16 are not in the list.
            /// </summary>
            public static string vcopyarg01() { return "#1"; }
            public static string vcopyarg02() { return "#2"; }
            public static string vcopyarg03() { return "#3"; }
            public static string vcopyarg04() { return "#7"; }
            public static string vcopyarg05() { return "#8"; }
            public static string vcopyarg06() { return "#9"; }
            public static string vcopyarg07() { return "#11"; }
            public static string vcopyarg08() { return "#4"; }
            public static string vcopyarg09() { return "#5"; }
            public static string vcopyarg10() { return "#6"; }
            public static string vcopyarg11() { return "#12"; }
            public static string vcopyarg12() { return "#13"; }
            public static string vcopyarg13() { return "#17"; }
            public static string vcopyarg14() { return "#18"; }
            public static string vcopyarg15() { return "#19"; }
            public static string vcopyarg16() { return "#20"; }
            public static string vcopyarg17() { return "#21"; }
            public static string vcopyarg18() { return "#22"; }
            public static string vcopyarg19() { return "#23"; }
            public static string vcopyarg20() { return "#24"; }
            public static string vcopyarg21() { return "#25"; }
            public static string vcopyarg22() { return "#26"; }

            //APT CL data: entry names and whole statements
            public static string vpprintline() { return "LOADTL"; }
            /// <summary>
            /// Each APT pattern is anchored at the line start, allows blanks before the word and
            /// the slash, and takes the whole statement to the end of the line, e.g. FEDRAT / 250;
            /// the word without a slash does not match.
            /// </summary>
            public static string vremarkblock() { return @"^\s*LOADTL\s*/.*"; }
            public static string vcirclename() { return "CIRCLE"; }
            public static string vcircleline() { return @"^\s*CIRCLE\s*/.*"; }
            public static string vlinename() { return "GOTO"; }
            public static string vlineaptl() { return @"^\s*GOTO\s*/.*"; }
            public static string vrapidline() { return "RAPID"; }
            public static string vfeedname() { return "FEDRAT"; }
            public static string vfeedline() { return @"^\s*FEDRAT\s*/.*"; }
            public static string vspindlename() { return "SPINDL"; }
            public static string vspindlespeedline() { return @"^\s*SPINDL\s*/.*"; }

            //Sample kinematic elements (STL files)
            public static string vBase1() { return "Base1.stl"; }
            /// <summary>
            /// Bare file names with no directory part.
            /// </summary>
            public static string vBase2() { return "Base2.stl"; }
            public static string vBase3() { return "Base3.stl"; }
            public static string vColumn() { return "Column.stl"; }
            public static string vColumnTop1() { return "ColumnTop1.stl"; }
            public static string vColumnTop2() { return "ColumnTop2.stl"; }
            public static string vColumnTop3() { return "ColumnTop3.stl"; }
            public static string vAxisA() { return "AxisA.stl"; }
            public static string vAxisAb() { return "AxisAb.stl"; }
            public static string vAxisB() { return "AxisB.stl"; }
            public static string vAxisBb() { return "AxisBb.stl"; }
            public static string vAxisC() { return "AxisC.stl"; }
            public static string vAxisCb() { return "AxisCb.stl"; }
            public static string vAxisD() { return "AxisD.stl"; }
        }
    }
}
