// Stands in for SharpDevelop's NRefactory 4 AST (ICSharpCode.NRefactory.Ast): the nodes that the
// add-in's visitors and wrappers meet, each with 1-based start and end (end column exclusive).
using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.NRefactory.Ast
{
    public interface INode
    {
        INode Parent { get; set; }
        List<INode> Children { get; }
        Location StartLocation { get; set; }
        Location EndLocation { get; set; }
        object AcceptChildren(IAstVisitor visitor, object data);
        object AcceptVisitor(IAstVisitor visitor, object data);
    }

    public abstract class AbstractNode : INode
    {
        private readonly List<INode> children = new List<INode>();

        public INode Parent { get; set; }
        public List<INode> Children { get { return children; } }
        public Location StartLocation { get; set; }
        public Location EndLocation { get; set; }

        public virtual void AddChild(INode childNode)
        {
            if (childNode == null)
                return;
            childNode.Parent = this;
            children.Add(childNode);
        }

        public virtual object AcceptChildren(IAstVisitor visitor, object data)
        {
            foreach (INode child in children.ToArray())
                child.AcceptVisitor(visitor, data);
            return null;
        }

        public abstract object AcceptVisitor(IAstVisitor visitor, object data);
    }

    public abstract class Statement : AbstractNode
    {
    }

    public abstract class Expression : AbstractNode
    {
    }

    /// <summary>
    /// A statement kind the add-in has no node for; visiting it visits its children.
    /// </summary>
    internal class OtherStatement : Statement
    {
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return AcceptChildren(visitor, data); }
    }

    /// <summary>
    /// An expression kind the add-in has no node for; visiting it visits its children.
    /// </summary>
    internal class OtherExpression : Expression
    {
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return AcceptChildren(visitor, data); }
    }

    /// <summary>
    /// A parsed file; the declarations are read from the Roslyn tree it was parsed into.
    /// </summary>
    public class CompilationUnit : AbstractNode
    {
        /// <summary>
        /// NRefactory 4's CompilationUnit has no Roslyn SyntaxTree; in this stub the declarations
        /// come from this tree rather than from child nodes.
        /// </summary>
        public Microsoft.CodeAnalysis.SyntaxTree SyntaxTree { get; set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitCompilationUnit(this, data); }
    }

    public class BlockStatement : Statement
    {
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitBlockStatement(this, data); }
    }

    public class ExpressionStatement : Statement
    {
        public ExpressionStatement(Expression expression)
        {
            Expression = expression;
            AddChild(expression);
        }

        public Expression Expression { get; private set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitExpressionStatement(this, data); }
    }

    public class UsingStatement : Statement
    {
        public UsingStatement(Statement resourceAcquisition, Statement embeddedStatement)
        {
            ResourceAcquisition = resourceAcquisition;
            EmbeddedStatement = embeddedStatement;
            AddChild(resourceAcquisition);
            AddChild(embeddedStatement);
        }

        public Statement ResourceAcquisition { get; private set; }
        public Statement EmbeddedStatement { get; private set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitUsingStatement(this, data); }
    }

    /// <summary>
    /// One declared variable; Initializer is null when there is none.
    /// </summary>
    public class VariableDeclaration : AbstractNode
    {
        public VariableDeclaration(string name, Expression initializer)
        {
            Name = name;
            Initializer = initializer;
            AddChild(initializer);
        }

        public string Name { get; private set; }
        public Expression Initializer { get; private set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitVariableDeclaration(this, data); }
    }

    public class IdentifierExpression : Expression
    {
        public IdentifierExpression(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; private set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitIdentifierExpression(this, data); }
    }

    /// <summary>
    /// A literal: Value is its CLR value (5 gives an int), StringValue its text as written.
    /// </summary>
    public class PrimitiveExpression : Expression
    {
        public PrimitiveExpression(object value, string stringValue)
        {
            Value = value;
            StringValue = stringValue;
        }

        public object Value { get; private set; }
        public string StringValue { get; private set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitPrimitiveExpression(this, data); }
    }

    public class MemberReferenceExpression : Expression
    {
        public MemberReferenceExpression(Expression targetObject, string memberName)
        {
            TargetObject = targetObject;
            MemberName = memberName;
            AddChild(targetObject);
        }

        public Expression TargetObject { get; private set; }
        public string MemberName { get; private set; }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitMemberReferenceExpression(this, data); }
    }

    /// <summary>
    /// A call; Arguments holds only the arguments written so far.
    /// </summary>
    public class InvocationExpression : Expression
    {
        private readonly List<Expression> arguments;

        public InvocationExpression(Expression targetObject, List<Expression> arguments)
        {
            TargetObject = targetObject;
            this.arguments = arguments;
            AddChild(targetObject);
            arguments.ForEach(AddChild);
        }

        public Expression TargetObject { get; private set; }
        public List<Expression> Arguments { get { return arguments; } }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitInvocationExpression(this, data); }
    }

    /// <summary>
    /// "new T(...)"; Parameters holds only the arguments written so far.
    /// </summary>
    public class ObjectCreateExpression : Expression
    {
        private readonly List<Expression> parameters;

        public ObjectCreateExpression(TypeReference createType, List<Expression> parameters)
        {
            CreateType = createType;
            this.parameters = parameters;
            parameters.ForEach(AddChild);
        }

        public TypeReference CreateType { get; private set; }
        public List<Expression> Parameters { get { return parameters; } }
        public override object AcceptVisitor(IAstVisitor visitor, object data) { return visitor.VisitObjectCreateExpression(this, data); }
    }

    /// <summary>
    /// A written type: Type is its name without type arguments ("System.Int32" for int), GenericTypes
    /// its type arguments.
    /// </summary>
    public class TypeReference
    {
        private readonly List<TypeReference> genericTypes = new List<TypeReference>();

        public TypeReference(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }
        public List<TypeReference> GenericTypes { get { return genericTypes; } }
        public Location StartLocation { get; set; }
        public Location EndLocation { get; set; }
        public override string ToString() { return Type; }
    }
}
