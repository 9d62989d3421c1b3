// Stand-in for Microsoft SQL Server (see StandIn.cs): edits the text of one T-SQL statement into
// SQLite's dialect, using ScriptDom's fragments and their offsets in the original text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed class Rewriter : TSqlFragmentVisitor
    {
        private struct Edit
        {
            public int Start;
            public int Length;
            public string Text;
            public int Order;
        }

        private readonly string _text;
        private readonly IList<TSqlParserToken> _tokens;
        private readonly List<Edit> _edits = new List<Edit>();

        /// <summary>
        /// The scalar variables the statement reads; they are bound as parameters.
        /// </summary>
        public readonly List<string> Variables = new List<string>();

        public string Sql { get; private set; }

        public Rewriter(string text, IList<TSqlParserToken> tokens)
        {
            _text = text;
            _tokens = tokens;
        }

        /// <summary>
        /// A table variable is a temp table named like the variable.
        /// </summary>
        public static string Quote(string variable)
        {
            return "\"" + variable.ToLowerInvariant() + "\"";
        }

        private void Replace(int start, int length, string text)
        {
            _edits.Add(new Edit { Start = start, Length = length, Text = text, Order = _edits.Count });
        }

        private void Replace(TSqlFragment fragment, string text)
        {
            Replace(fragment.StartOffset, fragment.FragmentLength, text);
        }

        private string Source(TSqlFragment fragment)
        {
            return _text.Substring(fragment.StartOffset, fragment.FragmentLength);
        }

        /// <summary>
        /// Applies the edits left to right; an edit inside a removed part goes with it.
        /// </summary>
        public void Apply(TSqlFragment fragment)
        {
            StringBuilder sql = new StringBuilder();
            int cursor = fragment.StartOffset;
            foreach (Edit edit in _edits.OrderBy(e => e.Start).ThenBy(e => e.Order))
            {
                if (edit.Start < cursor)
                    continue;
                sql.Append(_text, cursor, edit.Start - cursor).Append(edit.Text);
                cursor = edit.Start + edit.Length;
            }
            sql.Append(_text, cursor, fragment.StartOffset + fragment.FragmentLength - cursor);
            Sql = sql.ToString().Trim().TrimEnd(';');
        }

        // SQLite has no ISNULL function.
        public override void ExplicitVisit(FunctionCall node)
        {
            if (string.Equals(node.FunctionName.Value, "ISNULL", StringComparison.OrdinalIgnoreCase))
                Replace(node.FunctionName, "IFNULL");
            base.ExplicitVisit(node);
        }

        // WITH(NOLOCK) goes: SQLite has one writer at a time.
        public override void ExplicitVisit(NamedTableReference node)
        {
            if (node.TableHints.Count > 0)
            {
                int with = node.TableHints[0].FirstTokenIndex;
                while (_tokens[with].TokenType != TSqlTokenType.With)
                    with--;
                int close = node.TableHints[node.TableHints.Count - 1].LastTokenIndex;
                while (_tokens[close].TokenType != TSqlTokenType.RightParenthesis)
                    close++;
                Replace(_tokens[with].Offset, _tokens[close].Offset + 1 - _tokens[with].Offset, string.Empty);
            }
            base.ExplicitVisit(node);
        }

        // One SQLite file holds both databases: CYBEREL_WMS.dbo.Movements is Movements.
        public override void ExplicitVisit(SchemaObjectName node)
        {
            if (node.Identifiers.Count > 1)
                Replace(node, Source(node.BaseIdentifier));
        }

        // TOP n becomes LIMIT n at the end of its query.
        public override void ExplicitVisit(QuerySpecification node)
        {
            if (node.TopRowFilter != null)
            {
                Replace(node.TopRowFilter, string.Empty);
                Replace(node.StartOffset + node.FragmentLength, 0, " LIMIT " + Source(node.TopRowFilter.Expression));
            }
            base.ExplicitVisit(node);
        }

        // '+' with a string operand is concatenation.
        public override void ExplicitVisit(BinaryExpression node)
        {
            if (node.BinaryExpressionType == BinaryExpressionType.Add && (IsString(node.FirstExpression) || IsString(node.SecondExpression)))
            {
                for (int i = node.FirstExpression.LastTokenIndex + 1; i < node.SecondExpression.FirstTokenIndex; i++)
                    if (_tokens[i].TokenType == TSqlTokenType.Plus)
                        Replace(_tokens[i].Offset, 1, "||");
            }
            base.ExplicitVisit(node);
        }

        private static bool IsString(ScalarExpression expression)
        {
            if (expression is StringLiteral)
                return true;
            if (expression is ParenthesisExpression)
                return IsString(((ParenthesisExpression)expression).Expression);
            BinaryExpression binary = expression as BinaryExpression;
            if (binary != null)
                return binary.BinaryExpressionType == BinaryExpressionType.Add && (IsString(binary.FirstExpression) || IsString(binary.SecondExpression));
            FunctionCall call = expression as FunctionCall;
            if (call != null)
                return string.Equals(call.FunctionName.Value, "ISNULL", StringComparison.OrdinalIgnoreCase) && call.Parameters.Any(IsString);
            CastCall cast = expression as CastCall;
            return cast != null && cast.DataType.Name.BaseIdentifier.Value.IndexOf("char", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // UPDATE T SET ... FROM T WHERE ...: SQLite would join T to itself, so that FROM goes.
        public override void ExplicitVisit(UpdateSpecification node)
        {
            NamedTableReference target = node.Target as NamedTableReference;
            if (target != null && node.FromClause != null && node.FromClause.TableReferences.Count == 1)
            {
                NamedTableReference from = node.FromClause.TableReferences[0] as NamedTableReference;
                if (from != null && from.Alias == null && string.Equals(from.SchemaObject.BaseIdentifier.Value, target.SchemaObject.BaseIdentifier.Value, StringComparison.OrdinalIgnoreCase))
                    Replace(node.FromClause, string.Empty);
            }
            base.ExplicitVisit(node);
        }

        // OUTPUT inserted.X INTO @table becomes RETURNING X; BatchRunner fills the table.
        public override void ExplicitVisit(InsertSpecification node)
        {
            base.ExplicitVisit(node);
            if (node.OutputIntoClause != null)
            {
                Replace(node.OutputIntoClause, string.Empty);
                Replace(node.StartOffset + node.FragmentLength, 0, " RETURNING " + string.Join(", ", node.OutputIntoClause.SelectColumns
                    .Select(c => ((ColumnReferenceExpression)((SelectScalarExpression)c).Expression).MultiPartIdentifier.Identifiers.Last().Value)));
            }
        }

        // Scalar variables are parameters, matched without regard to case.
        public override void ExplicitVisit(VariableReference node)
        {
            Replace(node, node.Name.ToLowerInvariant());
            Variables.Add(node.Name);
        }

        public override void ExplicitVisit(VariableTableReference node)
        {
            Replace(node.Variable, Quote(node.Variable.Name));
        }
    }
}
